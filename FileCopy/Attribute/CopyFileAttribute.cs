using System.IO;

namespace FileCopy.Attribute
{
    /// <summary>
    /// One file to copy: where it comes from, where it goes, and how the destination is treated.
    /// </summary>
    public class CopyFileAttribute
    {
        #region Private Variables

        private string sourceFilePath = string.Empty;
        private string destinationFilePath = string.Empty;
        private bool overwriteExistingFile = false;
        private bool createDestinationFolder = false;

        #endregion

        #region Public Properties

        public string SourceFilePath
        {
            get
            {
                return sourceFilePath;
            }
        }

        public string DestinationFilePath
        {
            get
            {
                return destinationFilePath;
            }
        }

        public bool OverwriteExistingFile
        {
            get
            {
                return overwriteExistingFile;
            }
        }

        public bool CreateDestinationFolder
        {
            get
            {
                return createDestinationFolder;
            }
        }

        /// <summary>
        /// Size of the source file, read when asked, so a missing source only fails once it is
        /// used.
        /// </summary>
        public long FileSizeInBytes
        {
            get
            {
                return new FileInfo(sourceFilePath).Length;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for one file to copy
        /// </summary>
        /// <param name="sourceFilePath">Full path of the file to copy</param>
        /// <param name="destinationFilePath">Full path of the copy</param>
        /// <param name="overwriteExistingFile">Replace the destination file if it exists</param>
        /// <param name="createDestinationFolder">Create the destination folder if it is missing</param>
        public CopyFileAttribute(string sourceFilePath, string destinationFilePath, bool overwriteExistingFile, bool createDestinationFolder)
        {
            this.sourceFilePath = sourceFilePath;
            this.destinationFilePath = destinationFilePath;
            this.overwriteExistingFile = overwriteExistingFile;
            this.createDestinationFolder = createDestinationFolder;
        }

        #endregion
    }
}
