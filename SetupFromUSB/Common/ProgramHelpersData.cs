/*
 * Data for one credits entry: its heading, a name, whether it is a developer or translator entry,
 * and its culture.
 */
namespace SetupFromUSB.Common
{
    public class ProgramHelpersData
    {
        public string HelperType { set; get; }
        public string HelperName { set; get; }
        public ProgramHelperMode HelperMode { set; get; }
        public string CultureType { set; get; }
        public enum ProgramHelperMode : int
        {
            Developer,LanguageConverter
        }
    }
}
