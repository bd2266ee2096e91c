using FileCopy.Attribute;
using Utilities;
using FileCopy.Delegates;

namespace SetupFromUSB.DiskDrive
{
    #region DiskDriveDelegates

    /// <summary>
    /// DiskDrive delegates to be used in this assembly
    /// Important Note: delegates for callbacks should always be defined locally in this class because, if defined anywhere else, callback 
    /// behaviour is a bit random, and the control may not return back to callback subscribed methods. I guess, this issue is due to marshaling of 
    /// delegates. If defined in same dll, we can avoid marshaling and problem is solved.
    /// </summary>
    public class DiskDriveDelegates
    {
        /// <summary>
        /// Updates the progress bar current value from file copy progress event.
        /// </summary>
        /// <param name="updateProgressEventArgs">The <see cref="UpdateProgressEventArgs"/> instance containing the event data.</param>
        public delegate void UpdateProgressBarDelegate(UpdateProgressEventArgs updateProgressEventArgs);
        
        /// <summary>
        /// Updates the progress bar current value.
        /// </summary>
        /// <param name="newValue">The new value.</param>
        /// <param name="updateProgressMode">The update progress mode.</param>
        public delegate void ProgressBarUpdaterDelegate(double newValue, UpdateProgressMode updateProgressMode);
        
        /// <summary>
        /// Updates the min & max values of progress bar.
        /// </summary>
        /// <param name="minValue">The min. value.</param>
        /// <param name="maxValue">The max. value.</param>
        public delegate void ProgressBarMinMaxUpdaterDelegate(double minValue, double maxValue);

        /// <summary>
        /// Updates estimated time text in progress dialog.
        /// </summary>
        /// <param name="value">The percentage.</param>
        public delegate void EstimatedTimeTextUpdaterDelegate(double value);

        /// <summary>
        /// Updates the progressbar text.
        /// </summary>
        /// <param name="value">The current value of progress bar.</param>
        /// <param name="maxProgressbarValue">The max progressbar value.</param>
        public delegate void ProgressBarTextUpdaterDelegate(double value, double maxProgressbarValue);

        /// <summary>
        /// Sets current progress bar to be used to display progress of copy operation.
        /// </summary>
        /// <param name="copyAttributes">The copy attributes.</param>
        public delegate void CurrentProgressBarCopyStartDelegate(CopyFileAttribute copyAttributes);
                
        /// <summary>
        /// This delegate is used to update progress bar during disk format.
        /// </summary>
        /// <param name="callBackCommand">The callback command instructing the type of callback being sent.</param>
        /// <param name="subAction">The sub action.</param>
        /// <param name="actionInfo">The action info.</param>
        /// <returns></returns>
        public delegate int DiskDriveFormatCallBackDelegates(CallbackCommand callBackCommand, int subAction, System.IntPtr actionInfo);

    }
    #endregion DiskDriveDelegates
}
