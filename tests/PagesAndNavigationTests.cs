/*
 * Drives the app's pages through the shared phone by tapping labels, going to routes and waiting
 * until the route or the screen text matches. xUnit builds a new instance per test, so the
 * constructor's Reset puts every test signed out on the home route. Tests that check a role's
 * navigation bar or the route guard then sign in as the client or the employee.
 */
using minotec.Navigation;
using Xunit;

namespace minotec.Tests;

/// <summary>FAQ popups, the loading and geocode pages, the navigation bar by role, the shell's route
/// guard and the employee route mapping.</summary>
[Collection("phone")]
public class PagesAndNavigationTests
{
    private readonly PhoneFixture _app;

    public PagesAndNavigationTests(PhoneFixture app)
    {
        _app = app;
        _app.Reset();
    }

    /// <summary>
    /// Returns WaitFor's result, so it is false when the route never matches in time.
    /// </summary>
    private bool At(string route) => _app.Phone.WaitFor(() => _app.Phone.Route == route);

    private void TapAndExpect(string button, string route)
    {
        _app.Phone.Tap(button);
        // The failure message names the route actually reached, which shows where a wrong tap led.
        Assert.True(At(route), $"{button} -> {_app.Phone.Route}, not {route}");
    }

    [Fact]
    public void FaqButtonsOpenTheirPopupAndCloseIt()
    {
        _app.Phone.Go("//QuestionPage");
        _app.Phone.Screen();
        _app.Phone.Tap("2");
        Assert.True(_app.Shows("-- popup FAQPopup"));
        Assert.Contains("Yes, you can change agencies", _app.Phone.Screen());
        _app.Phone.Tap("Close");
        // A closed popup is detected by the "-- popup" marker vanishing from the screen dump.
        Assert.True(_app.Phone.WaitFor(() => !_app.Phone.Screen().Contains("-- popup")));

        _app.Phone.Screen();
        _app.Phone.Tap("5");
        Assert.True(_app.Shows("It is how many times a clinician is planning to see you"));
        _app.Phone.Tap("Close");
        Assert.True(_app.Phone.WaitFor(() => !_app.Phone.Screen().Contains("-- popup")));
    }

    [Fact]
    public void MoreFaqsOpensYouTubeOnlyWhenAccepted()
    {
        _app.Phone.Go("//QuestionPage");
        // The count of opened links is recorded first, so declining can be checked as "nothing new
        // opened".
        var opened = _app.Phone.Opened.Count;
        _app.Phone.Tap("More FAQs");
        _app.Phone.Answer("No, stay here");
        Assert.Equal(opened, _app.Phone.Opened.Count);

        _app.Phone.Tap("More FAQs");
        _app.Phone.Answer("Yes, open YouTube");
        // Accepting appends the channel's address as the newest opened link.
        Assert.Equal("https://www.youtube.com/@homecarefaqs", _app.Phone.Opened.Last());
    }

    [Fact]
    public void LoadingPageShowsSpinnerAndSpinningImage()
    {
        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//LoadingPage");
        Assert.True(_app.Shows("(busy)"));
        // Single throws unless the page holds exactly one Image, and that image must carry a
        // RotateBehavior. The check runs on the phone because it walks the visual tree.
        Assert.True(_app.Phone.Run(() => ((ContentPage)_app.Phone.CurrentPage).Content.GetVisualTreeDescendants()
            .OfType<Image>().Single().Behaviors.OfType<Behaviors.RotateBehavior>().Any()));
    }

    [Fact]
    public void GeocodeRunsBatchesUntilDone()
    {
        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//GeocodePage");
        _app.Phone.Tap("Geocode Providers");
        Assert.True(_app.Shows("Done: geocoded"));
        // The final message must arrive without any alert being raised along the way.
        Assert.Empty(_app.Phone.Alerts);
    }

    [Fact]
    public void NavigationBarForGuestLeadsToGatewaysAndPublicPages()
    {
        _app.Phone.Go("//SignInPage");
        // Continuing as a guest is not the same as signing in, so the bar's person and list
        // buttons lead to the gateway pages.
        _app.Phone.Tap("Continue as Guest");
        _app.Phone.Go("//QuestionPage");
        TapAndExpect("person", "//ProfileGatewayPage");
        TapAndExpect("list", "//TapsGatewayPage");
        TapAndExpect("search", "//SearchPage");
        TapAndExpect("help", "//QuestionPage");
        TapAndExpect("home", "//HomePage");
    }

    [Fact]
    public void NavigationBarForClientLeadsToProfileAndVisits()
    {
        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//QuestionPage");
        TapAndExpect("person", "//ProfilePage");
        TapAndExpect("list", "//VisitsPage");
    }

    [Fact]
    public void NavigationBarForEmployeeHasThreeButtons()
    {
        _app.SignIn(PhoneFixture.EmployeeEmail);
        Assert.True(At("//EmployeeHomePage"));
        // The employee bar drops the search button; the wait allows the bar to update after the
        // route change.
        Assert.True(_app.Phone.WaitFor(() => !_app.Phone.Screen().Contains("ImageButton search")));
        TapAndExpect("list", "//EmployeeVisitsPage");
        TapAndExpect("person", "//EmployeeSettingsPage");
        TapAndExpect("home", "//EmployeeHomePage");
    }

    [Fact]
    public void RouteGuardSendsSignedOutUsersToGatewaysAndCancelsOtherProtectedRoutes()
    {
        _app.Phone.Go("//SearchPage");
        // A public route is not guarded, so it is reached at once and compared without waiting.
        Assert.Equal("//SearchPage", _app.Phone.Route);
        _app.Phone.Go("//EditProfilePage");
        Assert.True(At("//ProfileGatewayPage"));
        _app.Phone.Go("//VisitsPage");
        Assert.True(At("//TapsGatewayPage"));
        _app.Phone.Go("//SettingsPage");
        // A protected route with no gateway is cancelled, and the phone stays on the previous
        // route.
        Assert.Equal("//TapsGatewayPage", _app.Phone.Route);

        _app.SignIn(PhoneFixture.ClientEmail);
        _app.Phone.Go("//SettingsPage");
        // Once signed in, the same route is allowed.
        Assert.True(At("//SettingsPage"));
    }

    [Fact]
    public void EmployeeHelpAndVisitsMapToTheirPages()
    {
        _app.SignIn(PhoneFixture.EmployeeEmail);
        Assert.True(At("//EmployeeHomePage"));
        var auth = ServiceLocator.AuthService;
        // For the employee, the help route is kept as it is, while the visits route maps to the
        // employee's own page.
        _app.Phone.Run(() => NavigationHelper.NavigateBasedOnRole("//QuestionPage", auth));
        Assert.True(At("//QuestionPage"));
        _app.Phone.Run(() => NavigationHelper.NavigateBasedOnRole("//VisitsPage", auth));
        Assert.True(At("//EmployeeVisitsPage"));
    }
}
