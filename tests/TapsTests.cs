/*
 * Exercises an employee's tap in through the popup and an NFC scan, the visit lists for a client
 * and an employee, and the tap simulator's history called directly as a service. Tests reset and
 * sign in at their start, and Dispose resets again after each one so later tests in the shared
 * collection are not affected.
 */
using minotec.Services;
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class TapsTests : IDisposable
{
    private readonly PhoneFixture _app;

    public TapsTests(PhoneFixture app)
    {
        _app = app;
    }

    /// <summary>Leaves the phone signed out on home, for tests that don't reset it.</summary>
    public void Dispose() => _app.Reset();

    /// <summary>
    /// Resets first so that a session left by another test cannot change routing, then waits for
    /// the dashboard text before any tap.
    /// </summary>
    private void SignInAsEmployee()
    {
        _app.Reset();
        _app.SignIn(PhoneFixture.EmployeeEmail);
        Assert.True(_app.Shows("Employee Dashboard"));
    }

    /// <summary>
    /// True while something, such as TapPopup, sits above the current page.
    /// </summary>
    private bool PopupOpen => _app.Phone.TopPage != _app.Phone.CurrentPage;

    [Fact]
    public void TapInThroughPopupAndNfcTagIsRecorded()
    {
        SignInAsEmployee();
        _app.Phone.Tap("Tap In");
        Assert.Contains("-- popup TapPopup", _app.Phone.Screen());
        _app.Phone.Tap("Cancel");
        Assert.False(PopupOpen);

        _app.Phone.Tap("Tap In");
        // Presents the client's tag while the popup is open, and the recorded tap is then checked
        // against the simulator's newest entry.
        Assert.True(_app.Phone.Nfc(PhoneFixture.ClientTag));
        Assert.True(_app.Shows("Success: Tap In recorded successfully"));
        _app.Phone.Answer("OK");
        Assert.False(PopupOpen);
        // Index 0 holds the newest tap, as the history test below also shows after SimulateTap.
        var last = _app.Phone.Run(() => _app.Service<ITapSimulatorService>().TapHistory[0]);
        Assert.Equal((PhoneFixture.ClientTag, "Tap In", "E100"), (last.TagId, last.TapType, last.ProviderId));
    }

    [Fact]
    public void TapInWithNfcOffAlertsAndCloses()
    {
        SignInAsEmployee();
        // The switch belongs to the shared phone, so the finally block turns it back on even when
        // an assertion fails.
        _app.Phone.NfcEnabled = false;
        try
        {
            _app.Phone.Tap("Tap In");
            Assert.True(_app.Shows("Error: NFC is not available on this device"));
            _app.Phone.Answer("OK");
            Assert.False(PopupOpen);
        }
        finally
        {
            _app.Phone.NfcEnabled = true;
        }
    }

    [Fact]
    public void VisitsShowTheClientsVisitPairAndTheGatewayLeadsThere()
    {
        _app.Reset();
        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//TapsGatewayPage");
        Assert.True(_app.Shows("All Taps for client@example.com"));
        Assert.Equal("//VisitsPage", _app.Phone.Route);
        // The seeded visit: tap in at 15:00Z, tap out at 16:30Z, shown in local time.
        string Local(string utc) => DateTime.Parse(utc).ToString("hh:mm:ss tt");
        Assert.True(_app.Shows(Local("2025-01-15T16:30:00Z")));
        var screen = _app.Phone.Screen();
        // The [\s\S]* parts span line breaks, so the pattern only requires this order on the
        // screen: provider, tap-in time, provider, tap-out time.
        Assert.Matches($"E100[\\s\\S]*{Local("2025-01-15T15:00:00Z")}[\\s\\S]*E100[\\s\\S]*{Local("2025-01-15T16:30:00Z")}", screen);
    }

    [Fact]
    public void EmployeeVisitsShowTheEmployeesVisits()
    {
        SignInAsEmployee();
        _app.Phone.Tap("list");
        Assert.True(_app.Shows("All Taps for employee@example.com"));
        Assert.Equal("//EmployeeVisitsPage", _app.Phone.Route);
        // This is the seeded visit's date in month/day/year form.
        Assert.True(_app.Shows("01/15/2025"));
    }

    [Fact]
    public void TapHistoryLoadsTheTagsTapsNewestFirstAndClears()
    {
        SignInAsEmployee();
        var taps = _app.Service<ITapSimulatorService>();
        _app.Phone.Run(() => taps.SimulateTap("E100", "Erin Lopez", "Client's Home", "108934")).Wait();
        Assert.Equal("108934", _app.Phone.Run(() => taps.TapHistory[0].TagId));

        _app.Phone.Run(() => taps.LoadTapHistory(PhoneFixture.ClientTag)).Wait();
        var history = _app.Phone.Run(() => taps.TapHistory.ToList());
        Assert.All(history, t => Assert.Equal(PhoneFixture.ClientTag, t.TagId));
        // Comparing with a descending sort proves the list is newest first, and equal timestamps
        // still pass because OrderByDescending keeps their order.
        Assert.Equal(history.OrderByDescending(t => t.Timestamp).Select(t => t.Timestamp), history.Select(t => t.Timestamp));
        Assert.Contains(history, t => t.TapType == "Tap Out");

        _app.Phone.Run(() => taps.ClearHistory());
        Assert.Empty(_app.Phone.Run(() => taps.TapHistory.ToList()));
    }
}
