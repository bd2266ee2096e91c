using System;
using System.Linq;

namespace SetupFromUSB.DiskDrive
{
    /// <summary>
    /// Disk Information holder
    /// </summary>
    public class DiskInfo
    {
        #region Private Variables

        private DiskDriveType diskDriveType = DiskDriveType.FAT;
        private long sizeInBytes = 0;
        private String driveLetter = string.Empty;
        private String displayString = string.Empty;
        private bool isPrimaryPartition = false;
        private long freeSpace = 0;

        #endregion

        #region Public Properties
        public DiskDriveType VolumeType
        {
            get
            {
                return diskDriveType;
            }
        }

        public long SizeInBytes
        {
            get
            {
                return sizeInBytes;
            }
        }

        public String DriveLetter
        {
            get
            {
                return driveLetter;
            }
        }

        public String DisplayString
        {
            get
            {
                return displayString;
            }
        }

        public bool IsPrimaryPartition
        {
            get
            {
                return isPrimaryPartition;
            }
        }

        public long FreeSpace
        {
            get
            {
                return freeSpace;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for the disk information
        /// </summary>
        /// <param name="volumeType"> Volume type (NTFS/FAT/FAT32 from the DiskDriveType enum)</param>
        /// <param name="sizeInBytes">Volume size in Bytes</param>
        /// <param name="driveLetter">Volume drive letter</param>
        /// <param name="displayString">Displaystring for the ComboBox</param>
        /// <param name="isPrimaryPartition">Partition (Primary or Logical)</param>
        /// <param name="freeSpace">FreeSpace in the volume</param>
        public DiskInfo(DiskDriveType volumeType, long sizeInBytes, String driveLetter, String displayString,bool isPrimaryPartition,long freeSpace)
        {
            this.diskDriveType = volumeType;
            this.sizeInBytes = sizeInBytes;
            this.driveLetter = driveLetter;
            this.displayString = displayString;
            // Every caller in Disk passes false, so IsPrimaryPartition is always false for the
            // listed drives.
            this.isPrimaryPartition = isPrimaryPartition;
            this.freeSpace = freeSpace;
        }

        #endregion
    }
}
