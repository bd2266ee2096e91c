using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using FileCopy.Attribute;
using FileCopy.Delegates;

namespace FileCopy
{
    /// <summary>
    /// Copies a list of files in chunks and reports progress on the thread that runs StartCopy.
    /// </summary>
    public class CopyEngineExtended
    {
        #region Class Members

        private const int ChunkSizeInBytes = 1024 * 1024;

        private List<CopyFileAttribute> filesToCopy;

        public event FileCopyDelegate.CopyFileStartedEventHandler CopyStarted;

        public event FileCopyDelegate.UpdateProgressEventHandler UpdateProgress;

        #endregion Class Members

        #region Constructor

        public CopyEngineExtended(List<CopyFileAttribute> filesToCopy)
        {
            this.filesToCopy = filesToCopy;
        }

        #endregion Constructor

        #region PublicMethods

        /// <summary>
        /// Gets the sum of the sizes of all source files.
        /// </summary>
        public long GetOverAllFileSize()
        {
            long overAllFileSize = 0;
            foreach (CopyFileAttribute file in this.filesToCopy)
            {
                overAllFileSize += file.FileSizeInBytes;
            }
            return overAllFileSize;
        }

        /// <summary>
        /// Copies the files in list order. Any failure is thrown to the caller.
        /// </summary>
        public void StartCopy()
        {
            long overAllFileSize = this.GetOverAllFileSize();
            long overAllBytesWritten = 0;
            byte[] buffer = new byte[ChunkSizeInBytes];
            Stopwatch stopwatch = Stopwatch.StartNew();

            foreach (CopyFileAttribute file in this.filesToCopy)
            {
                if (this.CopyStarted != null)
                {
                    this.CopyStarted(file);
                }

                // CreateDirectory leaves an existing folder as it is.
                if (file.CreateDestinationFolder)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file.DestinationFilePath));
                }

                using (FileStream source = new FileStream(file.SourceFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (FileStream destination = new FileStream(file.DestinationFilePath, file.OverwriteExistingFile ? FileMode.Create : FileMode.CreateNew, FileAccess.Write))
                {
                    long currentFileBytesWritten = 0;
                    int bytesRead;
                    while ((bytesRead = source.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        destination.Write(buffer, 0, bytesRead);
                        currentFileBytesWritten += bytesRead;
                        overAllBytesWritten += bytesRead;

                        // The bytes left take as long as the bytes written took, at the same rate.
                        double estimatedSecondsRemaining = stopwatch.Elapsed.TotalSeconds * (overAllFileSize - overAllBytesWritten) / overAllBytesWritten;

                        if (this.UpdateProgress != null)
                        {
                            this.UpdateProgress(new UpdateProgressEventArgs(currentFileBytesWritten, overAllBytesWritten, estimatedSecondsRemaining));
                        }
                    }
                }
            }
        }

        #endregion PublicMethods
    }
}
