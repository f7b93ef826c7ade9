/*
 * Runs the app's API and database services against the running server through the shared phone
 * fixture. One test checks connection validation with the configured base URL and with one that
 * points at a closed port. The other checks provider lookups by category and ZIP list against the
 * sample rows: row counts, the cap, the address and rating clean-up, and the error for an unknown
 * category.
 */
using minotec.Controls;
using Xunit;

namespace minotec.Tests;

/// <summary>
/// Tests in the "phone" collection share one PhoneFixture, and xUnit does not run tests of one
/// collection in parallel with each other.
/// </summary>
[Collection("phone")]
public class ApiDatabaseTests
{
    private readonly PhoneFixture _app;

    public ApiDatabaseTests(PhoneFixture app)
    {
        _app = app;
    }

    [Fact]
    public async Task ValidateApiConnectionIsTrueWithTheServerAndFalseWithout()
    {
        // Resetting first makes the real-server check start from the fixture's reset state,
        // whatever an earlier test left behind.
        _app.Reset();
        Assert.True(await _app.Service<IApiService>().ValidateApiConnection());

        // A new ApiService reads ApiBaseUrl when it is built: point it at a port nobody listens on.
        var settings = MauiProgram.Configuration;
        var real = settings["ApiBaseUrl"];
        // Nothing listens on loopback port 1, so the request fails and ValidateApiConnection is
        // expected to answer false instead of throwing.
        settings["ApiBaseUrl"] = "http://127.0.0.1:1/api/";
        try
        {
            // Built by hand because the service from the container already holds the real URL.
            var offline = new ApiService(_app.Service<IHttpClientFactory>());
            Assert.False(await offline.ValidateApiConnection());
        }
        finally
        {
            // Restoring in finally keeps the shared configuration pointing at the server for later
            // tests, even when the assertion above fails.
            settings["ApiBaseUrl"] = real;
        }
    }

    [Fact]
    public async Task ProvidersByCategoryReturnTheSampleRowsOfTheirZipCodes()
    {
        var db = _app.Service<DatabaseService>();
        var allZips = new List<string> { "60614", "60615", "60616", "62701" };

        // Home health (any case): 12 sample rows, at most 10 given; suite numbers cut, "Not Available" is 0.
        Assert.Equal(3, (await db.GetProvidersByCategory("homehealth", new List<string> { "60616" })).Count);
        // Mixed case here and lower case above must both find the home health rows.
        var homeHealth = await db.GetProvidersByCategory("HomeHealth", allZips);
        Assert.Equal(10, homeHealth.Count);
        // Every returned provider's Q6 is one of the requested ZIP codes.
        Assert.All(homeHealth, p => Assert.Contains(p.Q6, allZips));
        // Q4 must not contain the word SUITE, STE or UNIT followed by a space.
        Assert.All(homeHealth, p => Assert.DoesNotMatch(@"\b(SUITE|STE|UNIT) ", p.Q4));
        Assert.Contains(homeHealth, p => p.Q16 == "0");
        Assert.DoesNotContain(homeHealth, p => p.Q16 == "Not Available");

        var hospice = await db.GetProvidersByCategory("hospice", new List<string> { "60615" });
        // Joined and sorted so the check does not depend on row order; hospice keeps "N/A" as its
        // rating text.
        Assert.Equal(new[] { "141502 N/A", "141503 3" }, hospice.Select(p => $"{p.Q2} {p.Q16}").OrderBy(s => s));

        var rehab = await db.GetProvidersByCategory("snfrehab", new List<string> { "60614", "62701" });
        Assert.Equal(new[] { "Fullerton Rehabilitation Institute N/A", "Sangamon Valley Rehab N/A" },
            rehab.Select(p => $"{p.Q3} {p.Q16}").OrderBy(s => s));

        var nursing = await db.GetProvidersByCategory("nursinghome", new List<string> { "60616" });
        // Assert.Single fails unless exactly one row came back, and returns that row.
        Assert.Equal("Wentworth Manor Nursing Home N/A", $"{Assert.Single(nursing).Q3} {nursing[0].Q16}");

        // A category outside the four known ones is rejected with ArgumentException.
        await Assert.ThrowsAsync<ArgumentException>(() => db.GetProvidersByCategory("dentist", allZips));
    }
}
