/*
 * Sets the resource culture to en-US, checks one screen string, then that LanguageProviderHeader
 * resolves for en-US but not for the invariant culture.
 */
using System.Globalization;
using SetupFromUSB.Properties;
using Xunit;

public class ResourcesTests
{
    [Fact]
    public void ScreenStringsResolveAndTheSatelliteNamesItsTranslator()
    {
        CultureInfo english = new CultureInfo("en-US");
        Resources.Culture = english;

        Assert.Equal("Error!", Resources.ErrorMessageHeading);
        Assert.NotNull(Resources.ResourceManager.GetString("LanguageProviderHeader", english));
        Assert.Null(Resources.ResourceManager.GetString("LanguageProviderHeader", CultureInfo.InvariantCulture));
    }
}
