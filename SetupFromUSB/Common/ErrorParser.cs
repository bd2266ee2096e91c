using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace SetupFromUSB.Common
{
    /// <summary>
    /// This class is used for parsing the error codes and returning the user friendly messages.
    /// </summary>
    public class ErrorParser
    {
        #region Class Members

        /// <summary>
        /// Lookup table keyed by the pair of native code and error code.
        /// </summary>
        private List<Errors> lstErrors = new List<Errors>();

        #endregion Class Members

        #region Constructor

        public ErrorParser()
        {
            InitializeErrorParser();
        }
        #endregion Constructor

        #region PrivateMethods

        //This method should be updated as and when new errors are identified
        private void InitializeErrorParser()
        {
            //Updated on 16/02/2011
            lstErrors.Add(new Errors(1, 1, "Access denied while repartitioning of the disk. Please make sure that you started the application in administrative mode. If you have already run the application in administrative mode then try removing and reattaching the drive."));
            // Codes 1 to 3 under native code 1 tell apart the repartition, format and boot-sector
            // steps.
            lstErrors.Add(new Errors(1, 2, "Access denied while formatting the disk. Please make sure that you started the application in administrative mode. If you have already run the application in administrative mode then try removing and reattaching the drive."));
            lstErrors.Add(new Errors(1, 3, "Unable to transfer the boot sectors files to destination disk. Please make sure that you started the application in administrative mode. Make sure that you have complete CD/DVD copy for Windows Vista or Windows 7."));
            //Added on 25/02/2011
            //This will typically happen if the application is accessed from a remote share. We are currently not supporting this scenario.
            lstErrors.Add(new Errors(740, unchecked((int)0x80004005), "You must have administrative rights to successfully complete the wizard. Please make sure that you started the application in administrative mode."));
            

        }
        #endregion PrivateMethods

        #region PublicMethods

        /// <summary>
        /// Parses the specified error codes and returns user friendly message.
        /// </summary>
        /// <param name="nativeErrorCode">The native error code.</param>
        /// <param name="errorCode">The error code.</param>
        /// <returns>user friendly message</returns>
        public string Parse(int nativeErrorCode,int errorCode)
        {
            // Returned when no entry matches the pair of codes.
            string userFriendlyError = "Unable to identify the error message";
            // SingleOrDefault throws if two entries share the same pair, so each pair of codes
            // must be added only once.
            Errors error = lstErrors.Where(m => m.NativeErrorCode == nativeErrorCode && m.ErrorCode == errorCode).SingleOrDefault();

            if (error != null)
            {
                userFriendlyError = error.DescriptionToShow;
            }
            return userFriendlyError;
        }
        #endregion PublicMethods
    }
   
}
