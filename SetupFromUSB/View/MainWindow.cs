/*
 * Runs a wizard that prepares a removable drive as a Windows setup disk from a folder holding the
 * setup files. Button handlers move through the tabs and validate each step, and SetButtonsState
 * enables only the moves the current tab allows. Finish copies the chosen options into fields and
 * starts a worker thread running CreateDisk, which in order cleans, formats and writes the boot
 * sector, then copies every file. Every UI update from the worker goes through helpers that
 * re-invoke themselves on the dispatcher thread when CheckAccess fails, and the application shuts
 * down once copying ends.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Effects;
using SetupFromUSB.Common;
using SetupFromUSB.DiskDrive;
using Utilities;
using FileCopy;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

namespace SetupFromUSB.View
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Snapshot of the clean-partitions checkbox, taken on the UI thread before the worker
        /// starts, because the worker thread cannot read WPF controls directly.
        /// </summary>
        private bool isCleanDiskSelected;
        /// <summary>
        /// Snapshot of the format radio button. It is taken at the same point and for the same
        /// reason as the clean flag.
        /// </summary>
        private bool isFormatDiskSelected;
        /// <summary>
        /// Source folder path and destination drive root. Both are set in btnFinish_Click before
        /// the worker starts, and GetFilesToCopy, FormatDrive and CleanDisk read them.
        /// </summary>
        private string selectedSource = string.Empty;
        private string selectedDestination = string.Empty;

        #region Delegate

        private delegate void SetProgressbarMinAndMaxValuesDelegate(double minValue, double maxValue);

        private delegate void UpdateProgressOnCopyDelegate(int nPercent);

        private delegate void ShutDownApplicationDelegate();

        /// <summary>
        /// Used to marshal UpdateLabel back onto the dispatcher thread that owns the Run.
        /// </summary>
        private delegate void UpdateLabelDelegate(Run labelToUpdate, string newValue);

        private delegate void TabChangerDelegate(TabItem tab);
        #endregion Delegate

        #region Constructors

        public MainWindow()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Event handling

        /// <summary>
        /// Builds the initial state. Checking rbNoFormat raises rbNoFormat_Checked, so the clean
        /// checkbox starts unchecked and disabled.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            InitializeWizard();
            SetButtonsState();
            FillDriveList();

            rbNoFormat.IsChecked = true;
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            MoveBackward();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            MoveForward();
        }

        private void txtSourceFiles_TextChanged(object sender, TextChangedEventArgs e)
        {
            SetButtonsState();
        }

        /// <summary>
        /// Clean-partitions becomes available only while formatting is chosen. This means a clean
        /// always comes with a format.
        /// </summary>
        private void rbFormatDrive_Checked(object sender, RoutedEventArgs e)
        {
            chkCleanDisk.IsEnabled = true;
        }

        private void rbNoFormat_Checked(object sender, RoutedEventArgs e)
        {
            chkCleanDisk.IsChecked = false;
            chkCleanDisk.IsEnabled = false;
            SetButtonsState();
        }

        /// <summary>
        /// Any change of drive resets the format choice to no-format and clears the clean option.
        /// The user then has to confirm those choices again for the new drive.
        /// </summary>
        private void cmbDisks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            rbFormatDrive.IsChecked = false;
            rbNoFormat.IsChecked = true;
            chkCleanDisk.IsChecked = false;
            chkCleanDisk.IsEnabled = false;
            SetButtonsState();
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }

        private void btnBrowseSource_Click(object sender, RoutedEventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = Properties.Resources.SourceScreenBrowseFolderDialogText;
            folderBrowserDialog.ShowNewFolderButton = false;
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;

            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (folderBrowserDialog.SelectedPath != string.Empty)
                {
                    DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                    // Only the immediate subfolders of the chosen folder are examined.
                    DirectoryInfo[] sourceDirectories = sourceDirectoryInfo.GetDirectories("*.*", SearchOption.TopDirectoryOnly);

                    int winSetupDirectoryCount = 0;

                    foreach (DirectoryInfo directory in sourceDirectories)
                    {
                        // Matching ignores case, so "Boot" and "BOOT" both count. Names outside
                        // the four listed ones are ignored.
                        switch (directory.Name.ToUpper())
                        {
                            case "BOOT":
                            case "SOURCES":
                            case "SUPPORT":
                            case "UPGRADE":
                                winSetupDirectoryCount++;
                                break;
                            default:
                                break;
                        }
                    }

                    // A count below 4 means at least one of the four required folders is missing.
                    // The folder is then rejected and the text cleared, which keeps Next disabled.
                    if (winSetupDirectoryCount < 4)
                    {
                        System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage001, Properties.Resources.ErrorMessageHeading, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                        txtSourceName.Text = string.Empty;
                        return;
                    }

                    txtSourceName.Text = folderBrowserDialog.SelectedPath;
                }
                else
                {
                    txtSourceName.Text = string.Empty;
                }
            }
            else
            {
                txtSourceName.Text = string.Empty;
            }
        }

        private void btnRefreshDisk_Click(object sender, RoutedEventArgs e)
        {
            FillDriveList();
        }

        /// <summary>
        /// Checks and copying happen in a set order. Drive capacity is always checked. Free space
        /// and a FAT volume are checked only when the drive will not be formatted, because
        /// formatting replaces both.
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            UpdateLabel(this.txtCurrentActivity, Properties.Resources.PrepareDiskScreenCurrentActivityText + " " + Properties.Resources.PrepareDiskInitializingText);

            selectedSource = this.txtSourceName.Text;
            // Takes the first three characters of the selected item's text as the drive root, for
            // example "E:\". The display strings built in FillDriveList must therefore begin with
            // the root.
            selectedDestination = this.cmbDisks.Text.Substring(0, 3);

            if (!IsDiskCapacitySufficient())
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage002, Properties.Resources.ErrorMessageHeading, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return;
            }

            if (rbNoFormat.IsChecked == true)
            {
                if (!IsFreeSpaceAvailable())
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage003, Properties.Resources.ErrorMessageHeading, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }
                else if (!IsDiskFormatCompatible())
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage004, Properties.Resources.ErrorMessageHeading, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }
            }

            // Switches to the progress tab, index 4, which SetButtonsState then locks by disabling
            // every navigation button.
            SelectTab(this.tabPrepareDisk);

            this.SetButtonsState();

            this.isCleanDiskSelected = this.chkCleanDisk.IsChecked == true;
            this.isFormatDiskSelected = this.rbFormatDrive.IsChecked == true;

            // The clean, format and copy steps run off the UI thread so the window can keep
            // drawing progress while they run.
            var createDiskThread = new Thread(new ThreadStart(CreateDisk));
            createDiskThread.Start();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnAbout_Click(object sender, RoutedEventArgs e)
        {
            frmAbout frmabout = new frmAbout();
            frmabout.ShowDialog();
        }

        private void btnDonate_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://project.example/donate"));
        }

        private void btnComments_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://project.example/"));
        }

        private void btnSettings_Click(object sender, RoutedEventArgs e)
        {
            frmSettings frmsettings = new frmSettings();
            frmsettings.ShowDialog();
        }
        #endregion Event handling

        #region Event Handler
        /// <summary>
        /// Raised once per file by the copy engine. It rescales the current bar to that file's byte
        /// size and shows the file path and size. Off the UI thread, it re-invokes itself through
        /// the dispatcher.
        /// </summary>
        private void copyEngineExtended_CopyStarted(FileCopy.Attribute.CopyFileAttribute copyAttributes)
        {
            if (this.pbrCurrentActivity.Dispatcher.CheckAccess())
            {
                this.pbrCurrentActivity.Minimum = 0;
                this.pbrCurrentActivity.Maximum = copyAttributes.FileSizeInBytes;
                UpdateLabel(this.txtCurrentActivity, Properties.Resources.PrepareDiskScreenCurrentActivityText + " " + Properties.Resources.PrepareDiskScreenCopyFileText + " " + copyAttributes.SourceFilePath + " - " + Utilities.FileUtility.GetDiskSizeString(copyAttributes.FileSizeInBytes, "0.000"));
            }
            else
            {
                this.pbrCurrentActivity.Dispatcher.Invoke(new DiskDriveDelegates.CurrentProgressBarCopyStartDelegate(this.copyEngineExtended_CopyStarted), copyAttributes);
            }
        }

        /// <summary>
        /// Both bars are set rather than added to, because the engine reports running totals for
        /// the current file and for the whole copy.
        /// </summary>
        private void copyEngineExtended_UpdateProgress(FileCopy.Delegates.UpdateProgressEventArgs updateProgressEventArgs)
        {
            UpdateCurrentProgressBarValue(updateProgressEventArgs.CurrentFileBytesWritten, UpdateProgressMode.SetNewValueDiscardOldValue);
            UpdateOverallProgressBarValue(updateProgressEventArgs.OverAllBytesWritten, UpdateProgressMode.SetNewValueDiscardOldValue);
            UpdateEstimatedRemainingTime(updateProgressEventArgs.EstimatedSecondsRemaining);
        }

        /// <summary>
        /// Each change of the bar's value refreshes the percentage text. This covers both direct
        /// sets and updates marshalled from the worker.
        /// </summary>
        private void pbrCurrentActivity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateCurrentProgressBarText(e.NewValue, pbrCurrentActivity.Maximum);
        }

        private void pbrOverallProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateOverallProgressBarText(e.NewValue, this.pbrOverallProgress.Maximum);
        }
        #endregion Event Handler

        #region Business Logic

        /// <summary>
        /// Runs on the worker thread. The overall bar counts bytes to copy, plus 100 units for the
        /// format percentage and 1 unit for the clean step. For example, a clean-and-format run
        /// over 5,000 bytes of files gets a maximum of 5,101. The branch for clean also adds 100
        /// because clean can only be chosen together with format.
        /// </summary>
        private void CreateDisk()
        {
            FileCopy.CopyEngineExtended copyEngineExtended = new CopyEngineExtended(this.GetFilesToCopy());
            copyEngineExtended.CopyStarted += new FileCopy.Delegates.FileCopyDelegate.CopyFileStartedEventHandler(copyEngineExtended_CopyStarted);
            copyEngineExtended.UpdateProgress += new FileCopy.Delegates.FileCopyDelegate.UpdateProgressEventHandler(copyEngineExtended_UpdateProgress);

            if (this.isCleanDiskSelected)
            {
                this.SetOverallProgressBarMinMaxValue(0, (100 + copyEngineExtended.GetOverAllFileSize() + 1));
            }
            else if (this.isFormatDiskSelected)
            {
                this.SetOverallProgressBarMinMaxValue(0, (100 + copyEngineExtended.GetOverAllFileSize()));
            }
            else
            {
                this.SetOverallProgressBarMinMaxValue(0, copyEngineExtended.GetOverAllFileSize());
            }

            // The order matters: the clean must finish before the format, and the format and boot
            // sector must finish before files land on the drive. CleanDisk and the format part of
            // FormatDrive return early when their option is off.
            this.CleanDisk();
            this.FormatDrive();
            this.CopyFiles(copyEngineExtended);
        }

        /// <summary>
        /// Lists every file under the source, including subfolders. Each destination path is the
        /// uppercased full path with the uppercased source prefix replaced by the drive root. For
        /// example, with source "D:\" and destination "E:\", the file "D:\boot\bcd" maps to
        /// "E:\BOOT\BCD".
        /// </summary>
        private List<FileCopy.Attribute.CopyFileAttribute> GetFilesToCopy()
        {
            List<FileCopy.Attribute.CopyFileAttribute> filesToCopy = new List<FileCopy.Attribute.CopyFileAttribute>();
            DirectoryInfo sourceDirectory = new DirectoryInfo(this.selectedSource);
            FileInfo[] filesInSource = sourceDirectory.GetFiles("*.*", SearchOption.AllDirectories);

            foreach (FileInfo file in filesInSource)
            {
                filesToCopy.Add(new FileCopy.Attribute.CopyFileAttribute(file.FullName, file.FullName.ToUpper().Replace(selectedSource.ToUpper(), selectedDestination), true, true));
            }

            return filesToCopy;
        }

        /// <summary>
        /// Fills the summary tab from the live controls. It is called by MoveForward when the
        /// summary tab, index 3, is reached.
        /// </summary>
        private void SetSourceAndDestinationInSummary()
        {
            this.txtSelectedSource.Text = this.txtSourceName.Text;
            this.txtDestination.Text = this.cmbDisks.Text.Substring(0, 3);

            this.txtFormatType.Text = this.rbFormatDrive.IsChecked == true ? Properties.Resources.SummaryScreenFormatDiskText : Properties.Resources.SummaryScreenDoNotFormatDiskText;
            this.txtCleanPartition.Text = this.chkCleanDisk.IsChecked == true ? Properties.Resources.SummaryScreenCleanPartitions : Properties.Resources.SummaryScreenDoNotCleanPartitions;
        }

        /// <summary>
        /// The current bar runs from 0 to 1 for this step. It goes to 1 when the clean call
        /// returns, and the overall bar gains the 1 unit reserved for the clean in CreateDisk.
        /// </summary>
        private void CleanDisk()
        {
            if (!this.isCleanDiskSelected)
            {
                return;
            }

            this.UpdateLabel(this.txtCurrentActivity, Properties.Resources.PrepareDiskScreenCurrentActivityText + " " + Properties.Resources.PrepareDiskScreenCleanAndCreatePartitionText);
            SetCurrentProgressBarMinMaxValue(0, 1);

            DiskDrive.Disk disk = new DiskDrive.Disk();
            UpdateCurrentProgressBarValue(0, UpdateProgressMode.AddValueToExistingValue);
            disk.CleanAndCreatePrimaryPartition(this.selectedDestination);
            UpdateCurrentProgressBarValue(1, UpdateProgressMode.AddValueToExistingValue);
            
            UpdateOverallProgressBarValue(1, UpdateProgressMode.AddValueToExistingValue);
        }

        /// <summary>
        /// Callback handed to Disk.FormatDisk and called during the format. Only progress messages
        /// change the UI, and the method returns 1 for every command.
        /// </summary>
        private int FormatProgressUpdate(CallbackCommand callbackCommand, int subAction, IntPtr actionInfo)
        {
            switch (callbackCommand)
            {
                // PROGRESS
                // Provides progress callback in 0-100 format      (Action Info = pointer to int progress percentage (0-100))
                case CallbackCommand.PROGRESS:
                    int percentCompleted = Marshal.ReadInt32(actionInfo);
                    // The percentage is the running total, so both bars are set, not added to. The
                    // overall bar keeps the clean step's 1 unit, when it ran, before the format's 100.
                    UpdateCurrentProgressBarValue(percentCompleted, UpdateProgressMode.SetNewValueDiscardOldValue);
                    UpdateOverallProgressBarValue((this.isCleanDiskSelected ? 1 : 0) + percentCompleted, UpdateProgressMode.SetNewValueDiscardOldValue);
                    break;

                // OUTPUT
                // To receive chkdsk output strings        (Action Info = pointer to Unicode string)
                case CallbackCommand.OUTPUT:
                    // The output string is read into a local and not otherwise used.
                    string returnedData = Marshal.PtrToStringAuto(actionInfo);
                    break;

                default:
                    break;
            }

            return 1;
        }

        /// <summary>
        /// Add mode adds newValue to the bar's current value, and set mode replaces it. The result
        /// is capped at Maximum, so a bar never shows past full. When called from another thread,
        /// it re-runs on the dispatcher with the same arguments.
        /// </summary>
        private void UpdateCurrentProgressBarValue(double newValue, UpdateProgressMode updateProgressMode)
        {
            double valueToSet = newValue;
            if (this.pbrCurrentActivity.Dispatcher.CheckAccess())
            {
                if (updateProgressMode == UpdateProgressMode.AddValueToExistingValue)
                {
                    valueToSet = valueToSet + this.pbrCurrentActivity.Value;
                }

                this.pbrCurrentActivity.Value = valueToSet > this.pbrCurrentActivity.Maximum ? this.pbrCurrentActivity.Maximum : valueToSet;
            }
            else
            {
                this.pbrCurrentActivity.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarUpdaterDelegate(this.UpdateCurrentProgressBarValue), newValue, updateProgressMode);
            }
        }

        private void UpdateCurrentProgressBarText(double value, double maxProgressbarValue)
        {
            if (this.txtCurrentPercentage.Dispatcher.CheckAccess())
            {
                // The ratio is formatted with the percent specifier, which multiplies it by 100,
                // so 0.25 shows as "25.000%". A maximum of 0 with a value of 0 gives NaN.
                double percentageValue = (value / maxProgressbarValue);
                this.txtCurrentPercentage.Text = percentageValue.ToString("0.000%");
            }
            else
            {
                this.txtCurrentPercentage.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarTextUpdaterDelegate(this.UpdateCurrentProgressBarText), value, maxProgressbarValue);
            }
        }

        /// <summary>
        /// Same add-or-set and capping rules as the current bar, applied to the overall bar.
        /// </summary>
        private void UpdateOverallProgressBarValue(double newValue, UpdateProgressMode updateProgressMode)
        {
            double valueToSet = newValue;
            if (this.pbrOverallProgress.Dispatcher.CheckAccess())
            {
                if (updateProgressMode == UpdateProgressMode.AddValueToExistingValue)
                {
                    valueToSet = valueToSet + this.pbrOverallProgress.Value;
                }

                this.pbrOverallProgress.Value = valueToSet > this.pbrOverallProgress.Maximum ? this.pbrOverallProgress.Maximum : valueToSet;
            }
            else
            {
                this.pbrOverallProgress.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarUpdaterDelegate(this.UpdateOverallProgressBarValue), newValue, updateProgressMode);
            }
        }

        private void UpdateOverallProgressBarText(double value, double maxProgressbarValue)
        {
            if (this.txtOverallPercentage.Dispatcher.CheckAccess())
            {
                double percentageValue = (value / maxProgressbarValue);
                this.txtOverallPercentage.Text = percentageValue.ToString("0.000%");
            }
            else
            {
                this.txtOverallPercentage.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarTextUpdaterDelegate(this.UpdateOverallProgressBarText), value, maxProgressbarValue);
            }
        }

        /// <summary>
        /// Setting new bounds also resets the value to 0. Calling this starts the bar over from
        /// empty.
        /// </summary>
        private void SetOverallProgressBarMinMaxValue(double minValue, double maxValue)
        {
            if (this.pbrOverallProgress.Dispatcher.CheckAccess())
            {
                this.pbrOverallProgress.Minimum = minValue;
                this.pbrOverallProgress.Maximum = maxValue;
                this.pbrOverallProgress.Value = 0;
            }
            else
            {
                this.pbrOverallProgress.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarMinMaxUpdaterDelegate(this.SetOverallProgressBarMinMaxValue), minValue, maxValue);
            }
        }

        /// <summary>
        /// Called at the start of each step (clean, format) to rescale the current bar and reset it
        /// to 0.
        /// </summary>
        private void SetCurrentProgressBarMinMaxValue(double minValue, double maxValue)
        {
            if (this.pbrCurrentActivity.Dispatcher.CheckAccess())
            {
                this.pbrCurrentActivity.Minimum = minValue;
                this.pbrCurrentActivity.Maximum = maxValue;
                this.pbrCurrentActivity.Value = 0;
            }
            else
            {
                this.pbrCurrentActivity.Dispatcher.Invoke(new DiskDriveDelegates.ProgressBarMinMaxUpdaterDelegate(this.SetCurrentProgressBarMinMaxValue), minValue, maxValue);
            }
        }

        /// <summary>
        /// Only whole seconds are kept. Days are dropped from the display, so 3,725 seconds shows
        /// as "01:02:05".
        /// </summary>
        private void UpdateEstimatedRemainingTime(double secondsRemaining)
        {
            if (this.txtRemainingTime.Dispatcher.CheckAccess())
            {
                TimeSpan remainingTime = new TimeSpan(0, 0, (int)secondsRemaining);
                this.txtRemainingTime.Text = remainingTime.Hours.ToString("00") + ":" + remainingTime.Minutes.ToString("00") + ":" + remainingTime.Seconds.ToString("00");
            }
            else
            {
                this.txtRemainingTime.Dispatcher.Invoke(new DiskDriveDelegates.EstimatedTimeTextUpdaterDelegate(this.UpdateEstimatedRemainingTime), secondsRemaining);
            }
        }
        #endregion Business Logic

        #region Wizard Logic

        /// <summary>
        /// Hides every tab item, so pages change only through the wizard buttons.
        /// </summary>
        private void InitializeWizard()
        {
            this.tabWelcome.Visibility = System.Windows.Visibility.Hidden;
            this.tabSource.Visibility = System.Windows.Visibility.Hidden;
            this.tabDestination.Visibility = System.Windows.Visibility.Hidden;
            this.tabSummary.Visibility = System.Windows.Visibility.Hidden;
            this.tabPrepareDisk.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Next is clamped at the summary tab, index 3. The progress tab, index 4, is reached only
        /// through Finish.
        /// </summary>
        private void MoveForward()
        {
            int tabIndex = this.tabMain.SelectedIndex;

            tabIndex++;

            if (tabIndex > 3)
            {
                tabIndex = 3;
            }

            // Leaving the destination tab needs a confirmation. The warning is chosen by priority:
            // clean over format over no-format. If the user cancels, the tab stays where it is.
            if (this.tabMain.SelectedIndex == 2)
            {
                string message = string.Empty;

                if (this.chkCleanDisk.IsChecked == true)
                {
                    //// Erase destination and continue?
                    message = Properties.Resources.WarningMessage001;
                }
                else if (this.rbFormatDrive.IsChecked == true)
                {
                    //// Format destination and continue?
                    message = Properties.Resources.WarningMessage002;
                }
                else if (this.rbNoFormat.IsChecked == true)
                {
                    //// All data currently available in the destination drive will be overwritten.
                    //// If there is any free space availabe in destination drive continue?
                    message = Properties.Resources.WarningMessage003;
                }

                if (System.Windows.MessageBox.Show(message, Properties.Resources.WarningMessageHeading, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
                {
                    this.SelectTab((TabItem)this.tabMain.Items[tabIndex]);
                }
            }
            else
            {
                this.SelectTab((TabItem)this.tabMain.Items[tabIndex]);
            }

            if (tabIndex == 3)
            {
                this.SetSourceAndDestinationInSummary();
            }

            this.SetButtonsState();
        }

        private void MoveBackward()
        {
            int tabIndex = this.tabMain.SelectedIndex;

            tabIndex--;

            if (tabIndex < 0)
            {
                tabIndex = 0;
            }

            this.SelectTab((TabItem)this.tabMain.Items[tabIndex]);
            this.SetButtonsState();
        }
        #endregion Wizard Logic

        #region Data Validations

        /// <summary>
        /// Called after each tab change and each input change. Next is enabled on the source and
        /// destination tabs only when their input passes validation. Close stays enabled on every
        /// tab.
        /// </summary>
        private void SetButtonsState()
        {
            this.btnClose.IsEnabled = true;

            switch (this.tabMain.SelectedIndex)
            {
                case 0:
                    this.btnPrevious.IsEnabled = false;
                    this.btnNext.IsEnabled = true;
                    this.btnFinish.IsEnabled = false;
                    break;
                case 1:
                    this.btnPrevious.IsEnabled = true;

                    if (this.IsSourceValid())
                    {
                        this.btnNext.IsEnabled = true;
                    }
                    else
                    {
                        this.btnNext.IsEnabled = false;
                    }

                    this.btnFinish.IsEnabled = false;
                    break;
                case 2:
                    this.btnPrevious.IsEnabled = true;

                    if (this.IsDestinationValid())
                    {
                        this.btnNext.IsEnabled = true;
                    }
                    else
                    {
                        this.btnNext.IsEnabled = false;
                    }

                    this.btnFinish.IsEnabled = false;
                    break;
                case 3:
                    this.btnPrevious.IsEnabled = true;
                    this.btnNext.IsEnabled = false;
                    this.btnFinish.IsEnabled = true;
                    break;
                case 4:
                    this.btnSettings.IsEnabled = false;
                    this.btnPrevious.IsEnabled = false;
                    this.btnNext.IsEnabled = false;
                    this.btnFinish.IsEnabled = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Accepts text of at least three characters that contains ":\", such as "D:\". Empty text
        /// fails both tests.
        /// </summary>
        private bool IsSourceValid()
        {
            bool isSourceValid = true;
            if (this.txtSourceName.Text.Length < 3)
            {
                isSourceValid = false;
            }

            if (!this.txtSourceName.Text.Contains(@":\"))
            {
                isSourceValid = false;
            }

            return isSourceValid;
        }

        /// <summary>
        /// Valid once any drive item is selected. An index of -1 means no selection.
        /// </summary>
        private bool IsDestinationValid()
        {
            bool isDestinationValid = true;

            if (this.cmbDisks.SelectedIndex < 0)
            {
                isDestinationValid = false;
            }

            return isDestinationValid;
        }

        /// <summary>
        /// Lists only removable drives. Each item's Tag holds its DiskInfo, which the capacity,
        /// free-space and format checks read back.
        /// </summary>
        private void FillDriveList()
        {
            this.cmbDisks.Items.Clear();
            DiskDrive.Disk disk = new DiskDrive.Disk();
            foreach (DiskDrive.DiskInfo diskInfo in disk.GetDiskInfo(System.IO.DriveType.Removable))
            {
                ComboBoxItem cmbItem = new ComboBoxItem();
                cmbItem.Content = diskInfo.DisplayString;
                cmbItem.Tag = diskInfo;

                this.cmbDisks.Items.Add(cmbItem);
            }
        }
        #endregion Data Validations

        #region Disk Format

        /// <summary>
        /// Runs on the worker thread. The format is a quick FAT format with the volume label
        /// "Win_Setup". A failed format or boot-sector write is retried each time the user picks
        /// OK. Picking Cancel ends the process at once.
        /// </summary>
        private void FormatDrive()
        {
            DiskDrive.Disk disk = new DiskDrive.Disk();

            if (this.isFormatDiskSelected)
            {
                UpdateLabel(this.txtCurrentActivity, Properties.Resources.PrepareDiskScreenCurrentActivityText + " " + Properties.Resources.PrepareDiskScreenFormatDiskText);
                SetCurrentProgressBarMinMaxValue(0, 100);

                DiskDriveDelegates.DiskDriveFormatCallBackDelegates diskDriveFormatCallBackDelegates = FormatProgressUpdate;
                while (!(disk.FormatDisk(selectedDestination, FileSystemFormat.FAT, "Win_Setup", FormatType.QuickFormat, ClusterSize.Default, diskDriveFormatCallBackDelegates)))
                {
                    if (System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage005, Properties.Resources.ErrorMessageHeading, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.Cancel)
                    {
                        Environment.Exit(0);
                    }
                }
            }

            // The boot sector is written from the source to the destination whether or not the
            // drive was formatted.
            UpdateLabel(this.txtCurrentActivity, Properties.Resources.PrepareDiskScreenCurrentActivityText + " " + Properties.Resources.PrepareDiskScreenUpdateBootSectorText);
            while (!(disk.TransferBootSector(selectedSource, selectedDestination)))
            {
                if (System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage006, Properties.Resources.ErrorMessageHeading, MessageBoxButton.OKCancel, MessageBoxImage.Question, MessageBoxResult.OK) == MessageBoxResult.Cancel)
                {
                    Environment.Exit(0);
                }
            }
        }

        /// <summary>
        /// Holds the shared mutex while the tab changes. When called from another thread, it passes
        /// the change to the dispatcher.
        /// </summary>
        private void SelectTab(TabItem tab)
        {
            mutex.WaitOne();
            if (this.tabMain.Dispatcher.CheckAccess())
            {
                this.tabMain.SelectedItem = tab;
            }
            else
            {
                this.tabMain.Dispatcher.Invoke(new TabChangerDelegate(this.SelectTab), System.Threading.ThreadPriority.Normal, tab);
            }

            mutex.ReleaseMutex();
        }
        #endregion Disk Format

        #region Copy Files

        /// <summary>
        /// Runs on the worker thread after the format and boot sector steps. Any exception from the
        /// copy shows the error message instead of the success one. Either way the application
        /// shuts down afterwards.
        /// </summary>
        private void CopyFiles(FileCopy.CopyEngineExtended copyEngineExtended)
        {
            try
            {
                copyEngineExtended.StartCopy();
                
                System.Windows.MessageBox.Show(Properties.Resources.SuccessMessage001, Properties.Resources.SuccessMessageHeading, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch
            {
                ErrorParser errorParser = new ErrorParser();
                errorParser.Parse(1, 4);
                System.Windows.MessageBox.Show(Properties.Resources.ErrorMessage007, Properties.Resources.ErrorMessageHeading, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            this.ShutdownApplication();
        }

        /// <summary>
        /// Sets the text of a Run. When called from another thread, it re-invokes itself on the
        /// Run's dispatcher.
        /// </summary>
        private void UpdateLabel(Run labelToUpdate, string newValue)
        {
            if (labelToUpdate.Dispatcher.CheckAccess())
            {
                labelToUpdate.Text = newValue;
            }
            else
            {
                labelToUpdate.Dispatcher.Invoke(new UpdateLabelDelegate(this.UpdateLabel), labelToUpdate, newValue);
            }
        }

        /// <summary>
        /// Application shutdown is marshalled onto the window's dispatcher thread, because the
        /// worker calls this when it finishes.
        /// </summary>
        private void ShutdownApplication()
        {
            if (this.Dispatcher.CheckAccess())
            {
                System.Windows.Application.Current.Shutdown(0);
            }
            else
            {
                this.Dispatcher.Invoke(new ShutDownApplicationDelegate(this.ShutdownApplication));
            }
        }

        /// <summary>
        /// Static, so one mutex is shared by every window instance. SelectTab is its only user
        /// here.
        /// </summary>
        private static System.Threading.Mutex mutex = new System.Threading.Mutex();

        /// <summary>
        /// Requires a DiskInfo in the selected item's Tag whose total size is at least the fixed
        /// byte threshold. A missing selection, a null Tag or any exception gives false.
        /// </summary>
        private bool IsDiskCapacitySufficient()
        {
            bool returnValue = false;

            try
            {
                if (this.cmbDisks.SelectedIndex >= 0)
                {
                    DiskInfo selectedDiskInfo = (DiskInfo)((ComboBoxItem)this.cmbDisks.SelectedItem).Tag;
                    if (selectedDiskInfo != null)
                    {
                        if (selectedDiskInfo.SizeInBytes >= 3963613184)
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Applies only when the drive is kept unformatted. The drive's free space must reach a
        /// fixed byte threshold, and any failure gives false.
        /// </summary>
        private bool IsFreeSpaceAvailable()
        {
            bool returnValue = false;

            try
            {
                if (this.cmbDisks.SelectedIndex >= 0)
                {
                    DiskInfo selectedDiskInfo = (DiskInfo)((ComboBoxItem)this.cmbDisks.SelectedItem).Tag;
                    if (selectedDiskInfo != null)
                    {
                        if (selectedDiskInfo.FreeSpace >= 3758096384)
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }

        /// <summary>
        /// Applies only when the drive is kept unformatted. Only a FAT volume is accepted.
        /// </summary>
        private bool IsDiskFormatCompatible()
        {
            bool returnValue = false;

            try
            {
                if (this.cmbDisks.SelectedIndex >= 0)
                {
                    DiskInfo selectedDiskInfo = (DiskInfo)((ComboBoxItem)this.cmbDisks.SelectedItem).Tag;
                    if (selectedDiskInfo != null)
                    {
                        if (selectedDiskInfo.VolumeType == DiskDriveType.FAT)
                        {
                            returnValue = true;
                        }
                    }
                }
            }
            catch
            {
                returnValue = false;
            }

            return returnValue;
        }
        #endregion Copy Files
    }
}
