/*
 * Tests the search page, which the constructor resets to and opens for every test. The Search
 * helper fills the entry and taps Search. The tests cover the service-type and rating filters, the
 * empty-text alert, opening a result's profile and coming back, and the alert for a profile that
 * fails to load.
 */
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class SearchPageTests
{
    private readonly PhoneFixture _app;

    public SearchPageTests(PhoneFixture app)
    {
        _app = app;
        _app.Reset();
        _app.Phone.Go("//SearchPage");
    }

    /// <summary>Types into the search entry (it shows no placeholder) and taps Search.</summary>
    private void Search(string text)
    {
        // Reading the screen numbers its elements first; "3" then refers to the entry in that
        // listing.
        _app.Phone.Screen();
        _app.Phone.Type("3", text);
        _app.Phone.Tap("Search");
    }

    [Fact]
    public void SearchWithServiceTypeAndRatingShowsOnlyMatchingProviders()
    {
        _app.Phone.Pick("Select Service Type", "Home Health");
        // The 4-to-5 star filter leaves out lower-rated providers, and the service-type filter
        // leaves out hospice.
        _app.Phone.Pick("Select Star Rating", "★ 4 - 5");
        Search("60614");

        Assert.True(_app.Shows("BIRCHWOOD HOME HEALTH"));
        var screen = _app.Phone.Screen();
        Assert.DoesNotContain("LAKEVIEW CARE AT HOME", screen);
        Assert.DoesNotContain("Lantern Hospice", screen);
    }

    [Fact]
    public void SearchWithEmptyTextAlerts()
    {
        Search("");

        Assert.Contains(_app.Phone.Alerts, a => a.Message == "Please enter a search term.");
    }

    [Fact]
    public void ResultOpensItsProfileAndBackReturns()
    {
        // "All" removes the rating filter, so this result is not hidden by its 3.2 rating.
        _app.Phone.Pick("Select Star Rating", "★ All");
        Search("LAKEVIEW CARE");
        _app.Phone.Tap("LAKEVIEW CARE AT HOME");

        Assert.True(_app.Shows("Phone: (312) 555-0102"));
        Assert.Contains("Rating: 3.2", _app.Phone.Screen());
        _app.Phone.Tap("Back");
        Assert.Equal("//SearchPage", _app.Phone.Route);
    }

    [Fact]
    public void ProfileThatFailsToLoadAlerts()
    {
        // The id here is one the server has no provider for, so loading fails.
        _app.Phone.Go("ProviderProfilePage?id=000000&category=homehealth&returnRoute=SearchPage");

        Assert.Contains(_app.Phone.Alerts, a => a.Message == "Unable to load the provider profile.");
    }
}
