/*
 * Checks that ErrorParser.Parse gives known text for the pair (1, 2) and a fixed fallback for (1,
 * 4).
 */
using SetupFromUSB.Common;
using Xunit;

public class ErrorParserTests
{
    [Fact]
    public void KnownPairGivesItsTextAndUnknownPairGivesFallback()
    {
        ErrorParser parser = new ErrorParser();

        Assert.StartsWith("Access denied while formatting the disk.", parser.Parse(1, 2));
        Assert.Equal("Unable to identify the error message", parser.Parse(1, 4));
    }
}
