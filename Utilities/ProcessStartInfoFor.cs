/*
 * Separates two process start targets: DiskPart as 0 and CommandWindow as 1.
 */
namespace Utilities
{
    public enum ProcessStartInfoFor
    {
        DiskPart=0,
        CommandWindow=1,
    }
}
