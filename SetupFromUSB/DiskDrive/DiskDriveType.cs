using System;

namespace SetupFromUSB.DiskDrive
{
    #region Enum

    /// <summary>
    /// File system type in Disk
    /// </summary>
    public enum DiskDriveType
    {
        NTFS,
        FAT,
        FAT32,
        Unknown
    }
    #endregion

}
