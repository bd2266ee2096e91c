/*
 * Numbers the process commands from zero in declared order, starting with ListVolume.
 */
namespace Utilities
{
    public enum ProcessCommandType : int
    {
        ListVolume=0,
        Select,
        CleanPartitions,
        CreatePrimaryPartition,
        Exit,
    }
}
