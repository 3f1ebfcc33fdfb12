/*
 * Checks the string extension helpers: a name encoding that must round-trip, and text helpers that
 * capitalise, strip HTML and split a tournament name off a deck title, including their answers for
 * blank, empty and null input.
 */
using InterfaceService.Services;

namespace InterfaceService.Tests;

public class NameUltilitiesTests
{
    [Fact]
    public void FixNameRoundTripsEveryEncodedSign()
    {
        var name = "A/B #1? \"Dr.\"";
        var fixedName = name.FixName();
        Assert.DoesNotContain("/", fixedName);
        Assert.DoesNotContain("#", fixedName);
        Assert.DoesNotContain("?", fixedName);
        Assert.DoesNotContain(".", fixedName);
        // The encoded form holds none of the four signs yet decodes back to the exact input; blank
        // input encodes to empty, and null decodes to empty.
        Assert.Equal(name, fixedName.RevertFixName());
        Assert.Equal(string.Empty, "   ".FixName());
        Assert.Equal(string.Empty, ((string)null).RevertFixName());
    }

    [Fact]
    public void TextHelpers()
    {
        Assert.Equal("Blue Eyes  White", "blue eyes  white".UppercaseFirst());
        Assert.Equal(string.Empty, "".UppercaseFirst());
        Assert.Equal("Say 'hi' now", "<p>Say <b>\"hi\"</b>&nbsp;now</p>".RemoveHtml());
        // The split falls after "giải ": the deck title keeps that word and its trailing space,
        // and the tournament name gets the rest.
        Assert.Equal("Cup 2024", "Deck Dragon giải Cup 2024".GetTournamentName());
        Assert.Equal("Deck Dragon giải ", "Deck Dragon giải Cup 2024".GetDeckTitleWithOutTournament());
        Assert.Equal(string.Empty, ((string)null).GetTournamentName());
        Assert.Equal(string.Empty, "Top".GetTournamentName());
        Assert.Equal("Deck Dragon", "Deck Dragon".GetDeckTitleWithOutTournament());
    }
}
