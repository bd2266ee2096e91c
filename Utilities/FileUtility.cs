/*
 * Formats a byte count as a readable size by dividing it by 1024 until it is at most 1024, then
 * choosing a unit suffix from how many divisions were done.
 */
using System;

namespace Utilities
{
    public static class FileUtility
    {
        public static string GetDiskSizeString(long diskSizeInBytes, string formatType)
        {
            string diskSizeStr = string.Empty;
            double diskSize = diskSizeInBytes;
            int count = 0;
            // The test is strictly greater than, so 1024 bytes stays "1024 B". For example, 1536
            // bytes divides once to 1.5, giving count 1 and KB.
            while(diskSize > 1024)
            {
                diskSize = diskSize / 1024;
                count++;
            }

            switch(count)
            {
                case 0:
                    diskSizeStr = diskSize.ToString(formatType) + " B";
                    break;
                case 1:
                    diskSizeStr = diskSize.ToString(formatType) + " KB";
                    break;
                case 2:
                    diskSizeStr = diskSize.ToString(formatType) + " MB";
                    break;
                case 3:
                    diskSizeStr = diskSize.ToString(formatType) + " GB";
                    break;
                case 4:
                    diskSizeStr = diskSize.ToString(formatType) + " TB";
                    break;
                // Five or more divisions, meaning more than 1024 TB, fall through here and return
                // the empty string.
                default:
                    break;
            }

            return diskSizeStr;
        }
    }
}
