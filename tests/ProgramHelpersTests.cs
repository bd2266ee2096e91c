/*
 * Writes XML to the real settings path, runs LoadSettings and checks the selected language;
 * LoadFrom then restores the earlier file or deletes it.
 */
using System.IO;
using System.Xml;
using SetupFromUSB.Common;
using Xunit;

public class ProgramHelpersTests
{
    private static void LoadFrom(string settingsText)
    {
        string path = ProgramHelpers.GetSettingsFilePath();
        // Null records that no file existed, so the finally block deletes the test file instead of
        // rewriting it.
        string saved = File.Exists(path) ? File.ReadAllText(path) : null;
        try
        {
            File.WriteAllText(path, settingsText);
            ProgramHelpers.LoadSettings();
        }
        finally
        {
            if (saved == null) File.Delete(path); else File.WriteAllText(path, saved);
        }
    }

    [Fact]
    public void LoadSettingsReadsTheLanguageThatSettingsSaves()
    {
        // Shaped as frmSettings.GetSettingsToSave writes it.
        XmlDocument doc = new XmlDocument();
        doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, string.Empty, string.Empty));
        XmlElement selectedLanguage = doc.CreateElement("SelectedLanguage");
        selectedLanguage.InnerText = "de-DE";
        doc.AppendChild(selectedLanguage);

        LoadFrom(doc.OuterXml);

        Assert.Equal("de-DE", ApplicationSettings.SelectedLanguage);
    }

    [Fact]
    public void LoadSettingsFallsBackToEnglishOnAMalformedFile()
    {
        // Set first, so that reading en-US afterwards can only come from the fallback.
        ApplicationSettings.SelectedLanguage = "de-DE";

        // The root element is never closed, so this text is not well-formed XML.
        LoadFrom("<?xml version=\"1.0\"?><SelectedLanguage>de-DE");

        Assert.Equal("en-US", ApplicationSettings.SelectedLanguage);
    }
}
