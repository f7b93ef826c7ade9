/*
 * Drives the home page through the phone's screen, tapping and typing as a user would. The tests
 * cover searching home health by ZIP codes, the cached results of a category, sorting by rating,
 * and the heart, which sends an agency request when signed in and leads to the profile gateway for
 * a guest. xUnit builds a new instance for each test, so the constructor resets the app before
 * every test.
 */
using minotec.Services;
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class HomePageTests
{
    /// <summary>
    /// Placeholder text of the ZIP entry, used as the target of Type.
    /// </summary>
    private const string ZipEntry = "ZIP code(s), comma separated";
    private readonly PhoneFixture _app;

    public HomePageTests(PhoneFixture app)
    {
        _app = app;
        _app.Reset();
    }

    /// <summary>
    /// The Home Health category is picked before the ZIP codes are typed and the search runs.
    /// </summary>
    private void Search(string zipcodes)
    {
        _app.Phone.Tap("Home Health");
        _app.Phone.Type(ZipEntry, zipcodes);
        _app.Phone.Tap("Search");
    }

    [Fact]
    public void SearchShowsHomeHealthProvidersOfTwoZipCodes()
    {
        Search("60614, 60615");

        // Two ZIP codes together give six home health results.
        Assert.True(_app.Shows("6 Results"));
        var screen = _app.Phone.Screen();
        Assert.Contains("Home Health", screen);
        Assert.Contains("BIRCHWOOD HOME HEALTH", screen);
        Assert.Contains("LAKEVIEW CARE AT HOME", screen);
        Assert.Contains("KENWOOD VISITING NURSES", screen);
        Assert.Contains("★ 3.2", screen);
    }

    [Fact]
    public void SwitchingBackToASearchedCategoryShowsItsCachedResults()
    {
        // After this search, Hospice is opened and a new ZIP is typed without searching again.
        Search("60614");
        _app.Phone.Tap("Hospice");
        Assert.True(_app.Shows("Lantern Hospice"));

        _app.Phone.Type(ZipEntry, "62701");
        // Going back to Home Health must show the 60614 results kept for it, not a search for
        // 62701.
        _app.Phone.Tap("Home Health");

        var screen = _app.Phone.Screen();
        Assert.Contains("LAKEVIEW CARE AT HOME", screen);
        Assert.DoesNotContain("RIVERTON HOME HEALTH SERVICES", screen);
    }

    [Fact]
    public void SortByRatingOrdersBothWays()
    {
        Search("60614,60615");

        _app.Phone.Tap("Sort");
        _app.Phone.Tap("Rating (Descending)");
        var screen = _app.Phone.Screen();
        // Screen positions from IndexOf give the order: a higher rating appears earlier when
        // sorting descending.
        Assert.True(screen.IndexOf("HYDE CIRCLE") < screen.IndexOf("LAKEVIEW CARE") && screen.IndexOf("MIDWAY FAMILY") < screen.IndexOf("ORCHARD LANE"));

        _app.Phone.Tap("Sort");
        _app.Phone.Tap("Rating (Ascending)");
        screen = _app.Phone.Screen();
        Assert.True(screen.IndexOf("ORCHARD LANE") < screen.IndexOf("MIDWAY FAMILY") && screen.IndexOf("LAKEVIEW CARE") < screen.IndexOf("HYDE CIRCLE"));
    }

    [Fact]
    public async Task HeartRequestsTheAgencyAfterAProviderLookup()
    {
        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//HomePage");
        Search("62701");
        // The provider's details are opened once before the heart is tapped.
        _app.Phone.Tap("RIVERTON HOME HEALTH SERVICES");
        Assert.True(_app.Shows("Phone: (217) 555-0112"));
        _app.Phone.Tap("Back");

        // The heart turns the lookup into a pending request for agency 147012.
        _app.Phone.Tap(HeartOf("RIVERTON HOME HEALTH SERVICES"));
        var requests = _app.Service<IAgencyRequestService>();
        Assert.Contains(await requests.GetPendingRequests(), r => r.AgencyId == "147012");

        // A second tap withdraws the request and raises no alert.
        _app.Phone.Tap(HeartOf("RIVERTON HOME HEALTH SERVICES"));
        Assert.DoesNotContain(await requests.GetPendingRequests(), r => r.AgencyId == "147012");
        Assert.Empty(_app.Phone.Alerts);
    }

    [Fact]
    public void GuestHeartGoesToTheProfileGateway()
    {
        Search("62701");

        _app.Phone.Tap(HeartOf("RIVERTON HOME HEALTH SERVICES"));

        // Without signing in, the heart sends the user to the profile gateway route.
        Assert.True(_app.Phone.WaitFor(() => _app.Phone.Route == "//ProfileGatewayPage"));
    }

    /// <summary>The number of the heart under a provider's name on the screen.</summary>
    private string HeartOf(string name)
    {
        // The name's line is found first, then the first line at or after it that mentions
        // "favorite"; a name that is not found makes the search start at the top.
        var lines = _app.Phone.Screen().Split('\n');
        var line = lines.Skip(Array.FindIndex(lines, l => l.Trim() == name)).First(l => l.Contains("favorite"));
        // From a line such as "  [7] favorite" this returns "7", the number that Tap takes.
        return line.Trim().Split(']')[0].TrimStart('[');
    }
}
