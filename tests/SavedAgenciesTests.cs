/*
 * Drives the saved-agencies page with the client signed in. OpenWithPending empties the saved and
 * pending lists through the service, adds the requested pending ids, opens the page and waits for
 * its submit button. Screen checks use regular expressions over the dump, so section order matters
 * but spacing does not. The last test follows a server update through the real-time event and
 * checks that reopening the page reconnects.
 */
using System.Text.RegularExpressions;
using Android;
using minotec.Services;
using Xunit;

namespace minotec.Tests;

/// <summary>The saved-agencies page: its two lists, remove, submit, failed calls and live updates.</summary>
[Collection("phone")]
public class SavedAgenciesTests
{
    private readonly PhoneFixture _app;
    private readonly IAgencyRequestService _agencies;

    public SavedAgenciesTests(PhoneFixture app)
    {
        _app = app;
        _agencies = app.Service<IAgencyRequestService>();
    }

    private Phone Phone => _app.Phone;

    private T Call<T>(Func<Task<T>> call) => Phone.Run(call).GetAwaiter().GetResult();

    /// <summary>
    /// GetResult rethrows the task's own exception rather than an AggregateException.
    /// </summary>
    private void Call(Func<Task> call) => Phone.Run(call).GetAwaiter().GetResult();

    /// <summary>The client signed in with nothing saved, these providers pending, and the page open.</summary>
    private void OpenWithPending(params string[] providerIds)
    {
        _app.Reset();
        _app.SignIn(PhoneFixture.ClientEmail);
        Assert.True(Phone.WaitFor(() => ServiceLocator.AuthService.IsAuthenticated));
        // Server data outlives each test, so both lists are emptied before the requested pending
        // ids are added.
        Call(async () =>
        {
            foreach (var saved in await _agencies.GetSavedAgencies())
            {
                await _agencies.RemoveSavedAgency(saved.AgencyId);
            }
            foreach (var pending in await _agencies.GetPendingRequests())
            {
                await _agencies.RemovePendingRequest(pending.AgencyId);
            }
            foreach (var id in providerIds)
            {
                await _agencies.AddPendingRequest(id);
            }
        });
        Phone.Go("//SavedAgenciesPage");
        Assert.True(_app.Shows("Submit Requests"));
    }

    private bool ScreenMatches(string pattern) => Phone.WaitFor(() => Regex.IsMatch(Phone.Screen(), pattern));

    [Fact]
    public void SubmitMovesAPendingRequestToSavedAndRemoveTakesItOff()
    {
        OpenWithPending("147001");
        Assert.True(ScreenMatches(@"SAVED AGENCIES\s+No saved agencies yet\s+PENDING REQUESTS\s+BIRCHWOOD HOME HEALTH"));
        Phone.Tap("Submit Requests");
        // \[\d+\] matches the element number the dump prints before the Remove button.
        Assert.True(ScreenMatches(@"SAVED AGENCIES\s+BIRCHWOOD HOME HEALTH\s+\[\d+\] Button Remove\s+PENDING REQUESTS\s+No pending requests"), Phone.Screen());
        // The server agrees that the single saved agency is the submitted one.
        Assert.Equal("147001", Call(() => _agencies.GetSavedAgencies()).Single().AgencyId);
        Phone.Tap("Remove");
        Assert.True(ScreenMatches(@"SAVED AGENCIES\s+No saved agencies yet"), Phone.Screen());
        Assert.Empty(Call(() => _agencies.GetSavedAgencies()));
    }

    [Fact]
    public void RemoveTakesOffOnlyThatPendingRequest()
    {
        OpenWithPending("147001", "147002");
        Assert.True(_app.Shows("LAKEVIEW CARE AT HOME"));
        // Both rows have a "Remove" label, so the number printed before the second provider's
        // button is captured and tapped instead.
        var remove = Regex.Match(Phone.Screen(), @"LAKEVIEW CARE AT HOME\s+\[(\d+)\] Button Remove").Groups[1].Value;
        Phone.Tap(remove);
        Assert.True(Phone.WaitFor(() => !Phone.Screen().Contains("LAKEVIEW")));
        Assert.Contains("BIRCHWOOD HOME HEALTH", Phone.Screen());
        Assert.Equal("147001", Call(() => _agencies.GetPendingRequests()).Single().AgencyId);
    }

    [Fact]
    public void AFailedCallShowsAnAlert()
    {
        OpenWithPending("147001");
        // Clearing the token after the page has loaded makes the submit call fail.
        Phone.Run(() => ServiceLocator.AuthService.ClearToken());
        Phone.Tap("Submit Requests");
        Assert.True(Phone.WaitFor(() => Phone.Alerts.Count > 0));
        Assert.Equal("Unable to submit requests", Phone.Alerts[^1].Message);
    }

    [Fact]
    public void AServerUpdateReachesTheEventWithItsFieldsAndReloadsThePage()
    {
        OpenWithPending();
        var realTime = _app.Service<IRealTimeService>();
        // Waiting for the connection first keeps the update from arriving before anyone listens.
        Assert.True(Phone.WaitFor(() => realTime.IsConnected));
        AgencyRequestUpdateEventArgs added = null;
        // Only "added" updates are kept; updates with any other action leave the captured value as
        // it was.
        EventHandler<AgencyRequestUpdateEventArgs> handler = (_, e) => added = e.Action == "added" ? e : added;
        realTime.OnAgencyRequestUpdate += handler;
        try
        {
            // The same call another phone of this user makes when it hearts a provider.
            Call(() => _agencies.AddPendingRequest("147003"));
            Assert.True(Phone.WaitFor(() => added != null));
            Assert.Equal(Call(() => _agencies.GetPendingRequests()).Single().Id, added.RequestId);
            // The update carries the agency's id, its name and the user id, which is 1 for this
            // client.
            Assert.Equal(("147003", 1, "ORCHARD LANE HOME HEALTH"), (added.AgencyId, added.UserId, added.AgencyName));
            Assert.True(ScreenMatches(@"PENDING REQUESTS\s+ORCHARD LANE HOME HEALTH"), Phone.Screen());
        }
        finally
        {
            // Removing the handler in finally keeps it from outliving the test, even when an
            // assertion fails.
            realTime.OnAgencyRequestUpdate -= handler;
        }

        // Disconnect keeps the connection closed; opening the page again connects anew.
        realTime.Disconnect();
        // After a 1.5-second pause the connection must still be closed, so it did not reconnect on
        // its own in that time.
        Thread.Sleep(1500);
        Assert.False(realTime.IsConnected);
        Phone.Go("//HomePage");
        Phone.Go("//SavedAgenciesPage");
        Assert.True(Phone.WaitFor(() => realTime.IsConnected));
    }
}
