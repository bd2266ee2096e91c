/*
 * Prepares a USB drive using Windows tools and reports each failure to the user in a message box
 * rather than through exceptions. GetDiskInfo builds DiskInfo entries from two sources, DriveInfo
 * and WMI, and merges them by drive letter. CleanAndCreatePartition runs DiskPart twice through
 * redirected standard input: first to find the volume that holds a drive letter, then to clean it,
 * create a primary partition and mark it active. FormatDisk calls WinAPIs.FormatEx, and
 * TransferBootSector runs BOOTSECT through CMD. Success of each child process is judged by
 * searching its output text for fixed phrases.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Management;
using System.Windows;
using System.IO;
using SetupFromUSB.Common;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.ComponentModel;
using Utilities;


namespace SetupFromUSB.DiskDrive
{
    /// <summary>
    /// Holds no fields, so every method works only from its arguments and one instance can be
    /// reused for any number of calls.
    /// </summary>
    public class Disk
    {
        /// <summary>
        /// Format the disk
        /// </summary>
        public bool FormatDisk(String driveName, FileSystemFormat fileSystemFormat, String volumeLabel, FormatType formatType, ClusterSize clusterSize, DiskDriveDelegates.DiskDriveFormatCallBackDelegates diskDriveFormatCallBackDelegate)
        {
            try
            {
                // A quick format passes the FMIFS_HARDDISK media type and any other format type
                // passes FMIFS_REMOVABLE. The file system enum is passed by its name, for example
                // "NTFS", while the format type and cluster size are passed as their integer
                // values.
                if (formatType == FormatType.QuickFormat)
                {
                    WinAPIs.FormatEx(driveName, Convert.ToInt32(MediaType.FMIFS_HARDDISK), fileSystemFormat.ToString(), volumeLabel, Convert.ToInt32(formatType), Convert.ToInt32(clusterSize), diskDriveFormatCallBackDelegate);
                }
                else
                {
                    WinAPIs.FormatEx(driveName, Convert.ToInt32(MediaType.FMIFS_REMOVABLE), fileSystemFormat.ToString(), volumeLabel, Convert.ToInt32(formatType), Convert.ToInt32(clusterSize), diskDriveFormatCallBackDelegate);
                }
            }
            catch
            {
                // Only an exception thrown by the FormatEx call reaches here. A true result
                // therefore means no exception occurred, not that the format itself finished well.
                string errorMessage = new ErrorParser().Parse(1, 2);
                System.Windows.MessageBox.Show(errorMessage, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clean the disk and create the Primary Partition
        /// If clean up and partition creation fails, ask the user to do the operation manually
        /// </summary>
        public void CleanAndCreatePrimaryPartition(String driveName)
        {
            // Retries by calling itself: each failure shows an OK/Cancel prompt, OK starts a new
            // attempt, and Cancel ends the whole application.
            if (!CleanAndCreatePartition(driveName))
            {
                MessageBoxResult messageBoxResult = System.Windows.MessageBox.Show("Unable to clean the disk and create new partitions. Please make sure that you have administrative rights before running the application. Do you want to try again to clean the disk and create new partition?", "Error", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, System.Windows.MessageBoxResult.OK);
                if (messageBoxResult == System.Windows.MessageBoxResult.Cancel)
                {
                    // Environment.Exit ends the process with exit code 0, so control does not come
                    // back to this method.
                    Environment.Exit(0);
                    return;
                }
                else
                {
                    CleanAndCreatePrimaryPartition(driveName);
                }
            }
        }

        /// <summary>
        /// Clear and create partition based on parameters passed from the user
        /// </summary>
        private bool CleanAndCreatePartition(string driveName)
        {
            // Declared outside the try so that the finally block can still reach the process after
            // an exception.
            Process process = null;
            try
            {
                //Configure the Process start Info
                ProcessStartInfo processStartInfo = GetProcessStartInfo(ProcessStartInfoFor.DiskPart, false);

                process = new Process();
                process.StartInfo = processStartInfo;

                //Start DiskPart to fetch list of partition and try to identitfy volume for the selected volume
                process.Start();

                // DiskPart reads commands from the redirected input. EXIT makes it quit, which
                // closes its output, so ReadToEnd can return instead of waiting forever.
                StreamWriter streamWriterDiskPart = process.StandardInput;
                streamWriterDiskPart.WriteLine("LIST VOLUME");
                streamWriterDiskPart.WriteLine("EXIT");

                string result = process.StandardOutput.ReadToEnd();

                //Parse the result to get the list of volume information on the DiskPart
                int locationOffset = result.IndexOf("Volume 0");
                // The volume table is cut from "Volume 0" up to the last DISKPART> prompt. If
                // "Volume 0" is missing, IndexOf gives -1 and Substring throws, which the general
                // catch turns into the (-1, -1) error message.
                int lengthOffSet = result.LastIndexOf("DISKPART>") - locationOffset;
                result = result.Substring(locationOffset, lengthOffSet);

                // Each CRLF becomes '|' before splitting, so every table row is one array entry.
                // Blank rows and prompt text can also appear as entries, but they never match the
                // prefix test below.
                String[] volumeRows = result.Replace("\r\n", "|").Split(new char[] { '|' });

                //Get volume number
                String volumeNumber = string.Empty;
                // The row index doubles as the volume number, so this works only while row i is
                // "Volume i". For example, with driveName "E:", row 2 "VOLUME 2     E   ..."
                // matches "VOLUME 2".PadRight(13) + "E ", giving volumeNumber "VOLUME 2".
                for (int i = 0; i < volumeRows.Length; i++)
                {
                    // A row reads "Volume ###  Ltr  Label ...": the number column is ten characters
                    // wide and is followed by two spaces, and the letter stands in the middle of
                    // the three-character Ltr column. Matching that whole prefix keeps the label of
                    // an unlettered volume from being read as its letter. The comparison is
                    // case-sensitive against driveName, so driveName should be upper case.
                    volumeRows[i] = volumeRows[i].ToUpper().TrimStart();

                    if (volumeRows[i].StartsWith(("VOLUME " + i.ToString()).PadRight(13) + driveName.Substring(0, 1) + " "))
                    {
                        volumeNumber = "VOLUME " + i.ToString();
                        break;
                    }
                }

                //Wait for the process to cleanly exit
                process.WaitForExit();
                // The same Process object is reused: after Close it gets the same start info again
                // and is started a second time for the partition commands.
                process.Close();

                // No row holds the drive letter, so no volume is selected and nothing is cleaned.
                if (volumeNumber == string.Empty)
                {
                    // This exception goes to the general catch, so the user sees the (-1, -1)
                    // message and the method returns false.
                    throw new Exception();
                }

                //Partition the disk
                process.StartInfo = processStartInfo;

                //Start DiskPart Process
                process.Start();

                // The commands must run in this order. SELECT sets the focus for CLEAN, CLEAN
                // removes the old partitions so the primary partition can be created, and ACTIVE
                // then applies to the partition just created.
                streamWriterDiskPart = process.StandardInput;
                //Select the volume to work on
                streamWriterDiskPart.WriteLine("SELECT " + volumeNumber);

                //Clean the disk
                streamWriterDiskPart.WriteLine("CLEAN");

                //Create primary partition
                streamWriterDiskPart.WriteLine("CREATE PARTITION PRIMARY");

                //set the partition active
                streamWriterDiskPart.WriteLine("ACTIVE");

                streamWriterDiskPart.WriteLine("EXIT");

                // DiskPart keeps running after a failed command, so the whole output is read here
                // and the checks below decide from its text.
                result = process.StandardOutput.ReadToEnd();

                //Wait for the process to cleanly exit
                process.WaitForExit();
                process.Close();

                //Validate the process output result
                if (result.ToUpper().Contains("ACCESS") && result.ToUpper().Contains("DENIED"))
                {
                    // An output that contains both "ACCESS" and "DENIED" gets the access-denied text.
                    string errorMessage = new ErrorParser().Parse(1, 1);
                    System.Windows.MessageBox.Show(errorMessage, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    return false;
                }

                // Any other failure shows as a missing confirmation of one of the three steps.
                if (!(result.ToUpper().Contains("SUCCEEDED IN CLEANING THE DISK") && result.ToUpper().Contains("SUCCEEDED IN CREATING THE SPECIFIED PARTITION") && result.ToUpper().Contains("MARKED THE CURRENT PARTITION AS ACTIVE")))
                {
                    // Returns false without its own message, which makes
                    // CleanAndCreatePrimaryPartition offer the retry prompt.
                    return false;
                }
            }
            catch (Win32Exception win32Exception)
            {
                // Catches Win32Exception, for example when Process.Start cannot launch DISKPART;
                // its native and HRESULT codes are passed to ErrorParser.
                string errorMessage = new ErrorParser().Parse(win32Exception.NativeErrorCode, win32Exception.ErrorCode);
                System.Windows.MessageBox.Show(errorMessage, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            catch
            {
                string errorMessage = new ErrorParser().Parse(-1, -1);
                System.Windows.MessageBox.Show(errorMessage, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            finally
            {
                // Close does nothing on a process already closed, so this releases DiskPart only
                // when an exception left it open.
                if (process != null)
                {
                    process.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Get the Disk information
        /// </summary>
        public ArrayList GetDiskInfo(DriveType driveType)
        {
            // Flash-drive entries come first in the result, followed by whatever USB hard-drive
            // entries remain.
            ArrayList allUsbDrives = new ArrayList();

            ArrayList connectedUSBFlash = GetConnectedUSBFlashDriveInfo(driveType);
            ArrayList connectedUSBHDD = GetConnectedUSBHDDriveInfo(driveType);

            //Remove the duplicated objects and fetch unique objects from the manageObject 
            List<DiskInfo> removeItems = connectedUSBFlash.Cast<DiskInfo>().Join(connectedUSBHDD.Cast<DiskInfo>(), usbDisk => usbDisk.DriveLetter, usbHDD => usbHDD.DriveLetter, (usbDisk, usbHDD) => usbHDD).ToList();
            // The join yields each hard-drive entry whose DriveLetter matches a flash-drive entry,
            // for example "E:" found by both sources. Removing those keeps each letter once,
            // favouring the DriveInfo version. DiskInfo does not override Equals, so Remove
            // deletes the exact object that the join returned.
            foreach (var drive in removeItems)
            {
                connectedUSBHDD.Remove(drive);
            }

            allUsbDrives.AddRange(connectedUSBFlash);
            allUsbDrives.AddRange(connectedUSBHDD);

            return allUsbDrives;
        }

        /// <summary>
        /// Get the connected USB Flash Drive Information
        /// </summary>
        private ArrayList GetConnectedUSBFlashDriveInfo(DriveType driveType)
        {
            ArrayList connectedUSBFlash = new ArrayList();

            // Lists every logical drive on the machine; only those whose DriveType equals the
            // requested type are kept.
            DriveInfo[] allDrives = DriveInfo.GetDrives();

            foreach (DriveInfo driveInfo in allDrives)
            {
                if (driveInfo.DriveType == driveType)
                {
                    String displayString = string.Empty;
                    DiskInfo diskInfo = null;

                    try
                    {
                        // Reading VolumeLabel, TotalSize or DriveFormat on a drive that is not
                        // ready throws, which sends that drive to the fallback entry below.
                        String volumeName = driveInfo.VolumeLabel.Trim() == string.Empty ? "Volume name not specified" : driveInfo.VolumeLabel.Trim();

                        // Built like "E:\ - <size text> - FAT32 -  (Removable Disk Drive) - Volume
                        // name not specified"; the size text comes from
                        // FileUtility.GetDiskSizeString.
                        displayString = driveInfo.Name + " - " + FileUtility.GetDiskSizeString(driveInfo.TotalSize, "0000.000") + " - " + driveInfo.DriveFormat + " -  (Removable Disk Drive) - " + volumeName;
                        
                        DiskDriveType diskDriveType = DiskDriveType.Unknown;

                        // Matching is exact and case-sensitive, so any file system name other than
                        // these three maps to Unknown.
                        switch (driveInfo.DriveFormat)
                        {
                            case "NTFS":
                                diskDriveType = DiskDriveType.NTFS;
                                break;
                            case "FAT":
                                diskDriveType = DiskDriveType.FAT;
                                break;
                            case "FAT32":
                                diskDriveType = DiskDriveType.FAT32;
                                break;
                            default:
                                diskDriveType = DiskDriveType.Unknown;
                                break;
                        }

                        // Name "E:\" is cut to "E:", the same form WMI uses for logical disk
                        // names, so the join in GetDiskInfo can match the two sources.
                        diskInfo = new DiskInfo(diskDriveType, driveInfo.TotalSize, driveInfo.Name.Substring(0, 2), displayString, false, driveInfo.AvailableFreeSpace);
                    }
                    catch
                    {
                        // The fallback entry keeps the drive letter but reports zero size and free
                        // space, so the drive is still listed.
                        displayString = driveInfo.Name + " (Unable to identify disk information)";
                        diskInfo = new DiskInfo(DiskDriveType.Unknown, 0, driveInfo.Name.Substring(0, 2), displayString, false, 0);
                    }
                    connectedUSBFlash.Add(diskInfo);
                }
            }
            return connectedUSBFlash;
        }

        /// <summary>
        /// Get connected USB HDD information
        /// </summary>
        private ArrayList GetConnectedUSBHDDriveInfo(DriveType driveType)
        {
            ArrayList connectedUSBHDD = new ArrayList();

            //Query the system for USB hdd 
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE InterfaceType='USB'");

            string displayString = string.Empty;

            // Walks WMI associations from each USB-interface disk drive to its partitions and then
            // to their logical disks, adding one DiskInfo per logical disk. A disk without
            // partitions or drive letters adds nothing.
            foreach (ManagementObject disk in searcher.Get())
            {
                displayString = string.Empty;

                // The doubled braces are format escapes that produce the literal braces the WQL
                // "associators of {...}" syntax needs around the object path.
                ManagementObjectCollection partitionCollection = new ManagementObjectSearcher(string.Format("associators of {{Win32_DiskDrive.DeviceID='{0}'}} where AssocClass = Win32_DiskDriveToDiskPartition", disk["DeviceID"])).Get();
                foreach (ManagementObject partition in partitionCollection)
                {
                    if (partition != null)
                    {
                        ManagementObjectCollection logicalDiskCollection = new ManagementObjectSearcher(string.Format("associators of {{Win32_DiskPartition.DeviceID='{0}'}} where AssocClass = Win32_LogicalDiskToPartition", partition["DeviceID"])).Get();
                        foreach (ManagementObject logicalDisk in logicalDiskCollection)
                        {
                            if (logicalDisk != null)
                            {
                                DiskInfo diskInfo = null;

                                try
                                {
                                    // A null VolumeName makes ToString throw, which sends this
                                    // logical disk to the fallback entry.
                                    String volumeName = logicalDisk["VolumeName"].ToString().Trim() == string.Empty ? "Volume name not specified" : logicalDisk["VolumeName"].ToString().Trim();
                                    // WMI gives Name as "E:", so "\\" is added to match the "E:\"
                                    // form that DriveInfo entries show.
                                    displayString = logicalDisk["Name"].ToString() + "\\ - " + FileUtility.GetDiskSizeString(Convert.ToInt64(logicalDisk["Size"]), "0000.000") + " - " + logicalDisk["FileSystem"].ToString() + " -  (Removable Disk Drive) - " + volumeName;
                                    
                                    DiskDriveType diskDriveType = DiskDriveType.Unknown;

                                    switch (logicalDisk["FileSystem"].ToString())
                                    {
                                        case "NTFS":
                                            diskDriveType = DiskDriveType.NTFS;
                                            break;
                                        case "FAT":
                                            diskDriveType = DiskDriveType.FAT;
                                            break;
                                        case "FAT32":
                                            diskDriveType = DiskDriveType.FAT32;
                                            break;
                                        default:
                                            diskDriveType = DiskDriveType.Unknown;
                                            break;
                                    }

                                    // The drive letter is stored without a backslash, for example
                                    // "E:", the same form the flash list uses.
                                    diskInfo = new DiskInfo(diskDriveType, Convert.ToInt64(logicalDisk["Size"]), logicalDisk["Name"].ToString(), displayString, false, Convert.ToInt64(logicalDisk["FreeSpace"]));
                                }
                                catch
                                {
                                    displayString = logicalDisk["Name"].ToString() + "\\ (Unable to identify disk information)";
                                    diskInfo = new DiskInfo(DiskDriveType.Unknown, 0, logicalDisk["Name"].ToString(), displayString, false, 0);
                                }

                                connectedUSBHDD.Add(diskInfo);
                            }
                        }
                    }
                }
            }
            return connectedUSBHDD;
        }

        /// <summary>
        /// Get the OS processor Architecture
        /// </summary>
        private int GetOSProcessorArchitecture()
        {
            // Only the first three characters are compared, ignoring case, against "x86". For
            // example "AMD64" gives 64, while "x86" or an unset variable gives 32.
            String processorArchitecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE");
            if ((!string.IsNullOrEmpty(processorArchitecture)) && string.Compare(processorArchitecture, 0, "x86", 0, 3, true) != 0)
            {
                return 64;
            }
            return 32;
        }

        /// <summary>
        /// Get Boot sec path 
        /// </summary>
        private string GetBootSecPath(String sourceLocation)
        {
            // For example "D:\" gives "D:\BOOT" and "D:\Setup" gives "D:\Setup\BOOT".
            return Path.Combine(sourceLocation, "BOOT");
        }

        /// <summary>
        /// Transfer the Boot Sector
        /// </summary>
        public bool TransferBootSector(String sourceLocation, String destinationLocation)
        {
            try
            {
                //Start Command prompt to run BOOTSECT
                Process process = new Process();
                // CMD is started with redirected input so that the commands written below run in
                // it one after another.
                process.StartInfo = GetProcessStartInfo(ProcessStartInfoFor.CommandWindow,false);

                process.Start();

                StreamWriter sWriter = process.StandardInput;
                // Writing "D:" alone switches CMD's current drive to the source drive before
                // BOOTSECT runs.
                sWriter.WriteLine(sourceLocation.Substring(0, 2));

                String param = "/NT60";

                //DriveTransfer from CD so first parameter is CD drive
                sWriter.WriteLine("\"" + GetBootSecPath(sourceLocation) + "\\BOOTSECT.EXE \" " + param + " " + destinationLocation.Substring(0, 2));
                sWriter.WriteLine("EXIT");

                String result = process.StandardOutput.ReadToEnd();

                //Wait for the process to cleanly exit
                process.WaitForExit();
                process.Close();

                // Anything other than the confirmation phrase first shows the raw BOOTSECT output,
                // then throws so the catch shows the general error and returns false.
                if (!result.ToUpper().Contains("BOOTCODE WAS SUCCESSFULLY UPDATED ON ALL TARGETED VOLUMES"))
                {
                    System.Windows.MessageBox.Show(result);
                    throw new Exception();
                }
            }
            catch
            {
                string errorMessage = new ErrorParser().Parse(1, 3);
                System.Windows.MessageBox.Show(errorMessage, "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Get the ProcessStartInfo Object
        /// </summary>
        private ProcessStartInfo GetProcessStartInfo(ProcessStartInfoFor processStartInfoFor,bool showCommandWindow)
        {
            // Both streams are redirected, which requires UseShellExecute to be false.
            // CreateNoWindow hides the console unless showCommandWindow is true.
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.RedirectStandardOutput = true;
            processStartInfo.RedirectStandardInput = true;
            processStartInfo.UseShellExecute = false;
            processStartInfo.CreateNoWindow = !showCommandWindow;

            // A value outside these two cases leaves FileName empty, so starting the process
            // fails.
            switch (processStartInfoFor)
            {
                case ProcessStartInfoFor.DiskPart:
                    processStartInfo.FileName = "DISKPART";
                    break;
                case ProcessStartInfoFor.CommandWindow:
                    processStartInfo.FileName = "CMD";
                    break;
            }

            return processStartInfo;
        }
    }
}
