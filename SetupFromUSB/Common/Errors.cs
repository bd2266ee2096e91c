/*
 * Holds one known error pairing: a native error code, an error code and the message to show.
 * ErrorParser looks entries up by matching both codes together.
 */
namespace SetupFromUSB.Common
{
    internal class Errors
    {
        int nativeErrorCode;
        public int NativeErrorCode
        {
            get { return nativeErrorCode; }
        }
        int errorCode;
        public int ErrorCode
        {
            get { return errorCode; }
        }

        string descriptionToShow = string.Empty;

        public string DescriptionToShow
        {
            get { return descriptionToShow; }
        }

        /// <summary>
        /// Values are fixed at construction, because the properties expose getters only.
        /// </summary>
        public Errors(int nativeErrorCode,int errorCode, string descriptionToShow)
        {
            this.nativeErrorCode = nativeErrorCode;
            this.errorCode = errorCode;
            this.descriptionToShow = descriptionToShow;
        }
    }
}
