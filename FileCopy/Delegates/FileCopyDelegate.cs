using FileCopy.Attribute;

namespace FileCopy.Delegates
{
    #region FileCopyDelegate

    /// <summary>
    /// Delegates for the events that CopyEngineExtended raises.
    /// </summary>
    public class FileCopyDelegate
    {
        /// <summary>
        /// Raised before a file is copied.
        /// </summary>
        /// <param name="copyFileAttribute">The file about to be copied.</param>
        public delegate void CopyFileStartedEventHandler(CopyFileAttribute copyFileAttribute);

        /// <summary>
        /// Raised after each chunk that is written.
        /// </summary>
        /// <param name="updateProgressEventArgs">The <see cref="UpdateProgressEventArgs"/> instance containing the event data.</param>
        public delegate void UpdateProgressEventHandler(UpdateProgressEventArgs updateProgressEventArgs);
    }
    #endregion FileCopyDelegate
}
