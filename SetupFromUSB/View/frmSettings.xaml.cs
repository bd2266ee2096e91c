/*
 * Lets the user pick the program's language and saves that choice. On load, the combo box is
 * filled with the language-converter helpers, sorted by display name, and each item carries its
 * culture in Tag. The item matching the saved ApplicationSettings.SelectedLanguage is then
 * selected. OK writes the selected culture to a new XML file at the settings path, warns the user,
 * and shuts down with an Exit handler that starts a new copy of the executable.
 */
using SetupFromUSB.Common;
using SetupFromUSB.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace SetupFromUSB.View
{
    /// <summary>
    /// Interaction logic for frmSettings.xaml
    /// </summary>
    public partial class frmSettings : Window
    {
        #region CONSTRUCTORS
        public frmSettings()
        {
            InitializeComponent();
        }
        #endregion CONSTRUCTORS

        #region EVENTS
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        /// <summary>
        /// Settings are saved before the restart is arranged, so if saving throws, the exception
        /// propagates and no restart happens.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.SaveSettings();

            MessageBox.Show(SetupFromUSB.Properties.Resources.SettingsScreenChangedMessage, "Settings Changed", MessageBoxButton.OK, MessageBoxImage.Warning);

            // The handler is attached before Shutdown so that the new process starts only as the
            // current one exits.
            Application.Current.Exit += (s, ea) =>
            {
                //Starts a new instance of the program itself
                Process.Start(Application.ResourceAssembly.Location);
            };

            Application.Current.Shutdown();   
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The order matters because the saved language is matched against items that
            // FillLanguageList creates.
            this.FillLanguageList();
            this.SelectSavedSettingsOnInitialLoad();
        }
        #endregion EVENTS

        #region METHODS
        private void FillLanguageList()
        {
            List<ProgramHelpersData> helpers = ProgramHelpers.GetHelpers().Where(lang => lang.HelperMode == ProgramHelpersData.ProgramHelperMode.LanguageConverter).ToList();
            // Items are sorted by HelperType, the visible label, so "English" comes before
            // "Turkish".
            helpers.Sort((ProgramHelpersData val1, ProgramHelpersData val2) => { return string.Compare(val1.HelperType, val2.HelperType); });

            if (helpers != null)
            {
                for (int i = 0; i < helpers.Count; i++)
                {
                    ComboBoxItem item = new ComboBoxItem();
                    item.Content = helpers[i].HelperType;
                    // Tag holds the culture value that is saved and later matched, while Content
                    // is only the displayed text.
                    item.Tag = helpers[i].CultureType;
                    cmbLanguages.Items.Add(item);
                }

                if (cmbLanguages.Items.Count > 0)
                {
                    cmbLanguages.SelectedItem = cmbLanguages.Items[0]; //Select a default option on the first combo items list load.
                }
            }
        }

        private void SelectSavedSettingsOnInitialLoad()
        {
            try
            {
                // ToUpper makes the match case-insensitive, so a saved "en-us" matches a Tag of
                // "EN-US". SingleOrDefault throws if two items match, and if none match, the
                // first-item default stays selected.
                ComboBoxItem item = cmbLanguages.Items.Cast<ComboBoxItem>().Where(itm => itm.Tag.ToString().ToUpper() == ApplicationSettings.SelectedLanguage.ToUpper()).SingleOrDefault();
                if (item != null)
                {
                    cmbLanguages.SelectedItem = item;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private bool SaveSettings()
        {
            bool result = false;

            try
            {
                string fileName = ProgramHelpers.GetSettingsFilePath();
                // The old file is removed first so that Save writes a new document.
                if (System.IO.File.Exists(fileName))
                {
                    System.IO.File.Delete(fileName);
                }

                XmlDocument doc = this.GetSettingsToSave();
                doc.Save(fileName);

                result = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        private XmlDocument GetSettingsToSave()
        {
            // The result holds an XML declaration and one root element whose text is the selected
            // culture, e.g. <SelectedLanguage>en-US</SelectedLanguage>.
            XmlDocument doc = new XmlDocument();

            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty);
            doc.AppendChild(docNode);

            XmlElement selectedLanguage = doc.CreateElement("SelectedLanguage");
            selectedLanguage.InnerText = ((ComboBoxItem)this.cmbLanguages.SelectedItem).Tag.ToString();
            doc.AppendChild(selectedLanguage);

            return doc;
        }        
        #endregion
    }
}
