using SetupFromUSB.Common;
using System.Globalization;

namespace SetupFromUSB
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="App"/> class.
        /// </summary>
        public App()
        {
            //Loading settings to show ui in selected language
            ProgramHelpers.LoadSettings();

            // Runs before any window loads, so every resource lookup uses this culture. An
            // unrecognised culture name in the settings file makes this constructor throw.
            SetupFromUSB.Properties.Resources.Culture = new CultureInfo(ApplicationSettings.SelectedLanguage);
        }
    }
}

namespace SetupFromUSB.Common
{
    /// <summary>
    /// Application settings that will be used by entire application.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// Gets or sets the selected language.
        /// </summary>
        /// <value>The selected language.</value>
        public static string SelectedLanguage
        {
            set
            {
                selectedLanguage = value;
            }
            get
            {
                // An empty stored value falls back to "en-US", so the getter never returns an
                // empty string for the culture constructor.
                string language = selectedLanguage;
                if (selectedLanguage == string.Empty )
                {
                    language = "en-US";
                }
                return language;
            }
        }


        /// <summary>
        /// Stays empty until settings load; the getter then reports "en-US".
        /// </summary>
        private static string selectedLanguage = string.Empty;
    }

}
