using System;

namespace FileCopy.Delegates
{
    /// <summary>
    /// Progress of a copy after one chunk.
    /// </summary>
    public class UpdateProgressEventArgs : EventArgs
    {
        private long currentFileBytesWritten = 0;
        private long overAllBytesWritten = 0;
        private double estimatedSecondsRemaining = 0;

        /// <summary>
        /// Bytes of the current file written so far.
        /// </summary>
        public long CurrentFileBytesWritten
        {
            get { return currentFileBytesWritten; }
        }

        /// <summary>
        /// Bytes of all files written so far.
        /// </summary>
        public long OverAllBytesWritten
        {
            get { return overAllBytesWritten; }
        }

        /// <summary>
        /// Seconds left at the rate reached so far.
        /// </summary>
        public double EstimatedSecondsRemaining
        {
            get { return estimatedSecondsRemaining; }
        }

        public UpdateProgressEventArgs(long currentFileBytesWritten, long overAllBytesWritten, double estimatedSecondsRemaining)
        {
            this.currentFileBytesWritten = currentFileBytesWritten;
            this.overAllBytesWritten = overAllBytesWritten;
            this.estimatedSecondsRemaining = estimatedSecondsRemaining;
        }
    }
}
