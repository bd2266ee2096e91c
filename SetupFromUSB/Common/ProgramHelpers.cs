/*
 * Reads the saved UI language from a settings file and builds the credits list shown for the
 * program. App's constructor calls LoadSettings, which gets the file path from
 * GetSettingsFilePath, parses the XML and stores the culture name in ApplicationSettings, falling
 * back to en-US on any error. GetHelpers uses GetApplicationPath to find satellite resource
 * folders and reads each language's provider credit from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;

namespace SetupFromUSB.Common
{
    /// <summary>
    /// Program helpers.
    /// </summary>
    public static class ProgramHelpers
    {
        /// <summary>
        /// Loads the settings.
        /// </summary>
        public static void LoadSettings()
        {
            XmlDocument xmlSetting = new XmlDocument();
            // With no resolver, loading never fetches external resources that the settings file
            // refers to.
            xmlSetting.XmlResolver = null;
            
            try
            {
                // A missing file throws here, and that falls into the catch, so a first run gets
                // the default language.
                using (FileStream fsRead = new FileStream(GetSettingsFilePath(), FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    xmlSetting.Load(fsRead);
                    // The culture name is taken as the text of the document's second top-level
                    // node, so tag order in the file matters; for example, "fr-FR" there selects
                    // French.
                    ApplicationSettings.SelectedLanguage = xmlSetting.ChildNodes[1].InnerText; //Note Language Culture name will always be on second index, don't alter the order of tags
                    
                    fsRead.Close();
                }
            }
            catch
            {
                // Any failure, whether an unreadable file, malformed XML or too few nodes, resets
                // the language to en-US.
                ApplicationSettings.SelectedLanguage = "en-US";//Default language
            }
        }
        /// <summary>
        /// Gets the settings file path.
        /// </summary>
        /// <returns></returns>
        public static string GetSettingsFilePath()
        {
            // Settings live under the user's Documents folder, in its SetupFromUSB subfolder.
            string settingsFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\SetupFromUSB\";
            settingsFilePath.Replace("\\\\", "\\");

            if (Directory.Exists(settingsFilePath) == false)
            {
                // Creating the folder here means asking for the path also ensures the folder
                // exists before anyone writes the file.
                Directory.CreateDirectory(settingsFilePath);
            }

            string completeFilePath = settingsFilePath + @"Settings.sts";
            completeFilePath.Replace("\\\\", "\\");

            return completeFilePath;

        }
        /// <summary>
        /// Gets the application path.
        /// </summary>
        /// <returns></returns>
        public static string GetApplicationPath()
        {
            // Cuts the assembly location at its last backslash, so "C:\App\SetupFromUSB.exe"
            // yields "C:\App", with no trailing separator.
            return Assembly.GetExecutingAssembly().Location.Substring(0,Assembly.GetExecutingAssembly().Location.LastIndexOf(@"\"));
        }

        /// <summary>
        /// Gets the helpers that contributed for application.
        /// </summary>
        /// <returns></returns>
        public static List<ProgramHelpersData> GetHelpers()
        {
            List<ProgramHelpersData> lstHelpersData = new List<ProgramHelpersData>();
            // The developer credit always comes first, ahead of any language entries.
            lstHelpersData.Add(new ProgramHelpersData() { HelperName ="Evvizo Draridex",HelperType ="Program Developer",HelperMode = ProgramHelpersData.ProgramHelperMode.Developer });

            string applicationDirectory = GetApplicationPath();
            
            //Load all cultures from resource files
            DirectoryInfo directory = new DirectoryInfo(applicationDirectory);
            DirectoryInfo[] subdirectories = directory.GetDirectories();
            ArrayList lstCulture = new ArrayList();
            foreach (DirectoryInfo subdirectory in subdirectories)
            {
                // A subfolder counts as a language only if it holds the satellite resource
                // assembly, and the folder name is taken as the culture name.
                FileInfo[] files = subdirectory.GetFiles("SetupFromUSB.resources.dll");
                if (files != null && files.Length > 0)
                {
                    //We got a resource assembly
                    lstCulture.Add(subdirectory.Name);
                }
            }
            ResourceManager rscManager = null;
            foreach (string culture in lstCulture)
            {
                //Load resource assemblies
                try
                {
                    // An invalid culture name or a missing satellite assembly throws; the catch
                    // then clears the manager so that folder adds no entry.
                    CultureInfo cultureInfo = new CultureInfo(culture);
                    // The resource base name has the culture appended, for example
                    // "SetupFromUSB.Properties.Resources.fr-FR".
                    rscManager = new ResourceManager("SetupFromUSB.Properties.Resources." + culture, Assembly.GetExecutingAssembly().GetSatelliteAssembly(cultureInfo));
                }
                catch { rscManager = null; }
                if (rscManager != null)
                {
                    //we got the resource manager, load the resource that contains the details of language provider
                    lstHelpersData.Add(new ProgramHelpersData() { HelperType = rscManager.GetString("LanguageProviderHeader")
                                                                   , HelperName = rscManager.GetString("LanguageProvider")
                                                                   , HelperMode = ProgramHelpersData.ProgramHelperMode.LanguageConverter
                                                                   , CultureType = culture});
                }
            }
            return lstHelpersData;
        }
    }
}
