/*
 * Checks that a size of exactly 1024 of a unit keeps that unit, larger sizes move up, and sizes
 * past 1024 TB give an empty string.
 */
using Utilities;
using Xunit;

public class FileUtilityTests
{
    [Theory]
    [InlineData(1024L, "1024 B")]
    [InlineData(1048576L, "1024 KB")]
    [InlineData(5L * 1024 * 1024, "5 MB")]
    [InlineData(3L * 1024 * 1024 * 1024, "3 GB")]
    [InlineData(1024L * 1024 * 1024 * 1024 * 1024, "1024 TB")]
    [InlineData(2L * 1024 * 1024 * 1024 * 1024 * 1024, "")]
    public void PicksTheLargestUnitAboveExactly1024(long sizeInBytes, string expected)
    {
        Assert.Equal(expected, FileUtility.GetDiskSizeString(sizeInBytes, "0"));
    }
}
