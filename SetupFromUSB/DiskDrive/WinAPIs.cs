/*
 * Declares the native FormatEx entry point in FMIFS.dll, which formats a drive and reports
 * progress through a DiskDriveDelegates callback.
 */
using SetupFromUSB.DiskDrive;

namespace SetupFromUSB.DiskDrive
{
    public class WinAPIs
    {

        #region FormatDriveUsingWindowsLib

        /// <summary>
        /// SetLastError keeps the native error code so callers can read it after the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("FMIFS.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
        public static extern void FormatEx(string driveLetter, int mediaFlag, string fsType, string label, int quickFormat, int clusterSize, DiskDriveDelegates.DiskDriveFormatCallBackDelegates callBackDelegate);
                
        #endregion FormatDriveUsingWindowsLib

    }
    
}
