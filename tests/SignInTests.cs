/*
 * Runs sign in, guest entry and sign up end to end on the shared phone. Each test taps and types
 * by visible labels, then checks the route, the on-screen alerts and the authentication service's
 * flags. The constructor resets the phone before every test, because xUnit builds a new instance
 * for each test, so no test depends on another test's sign-in state.
 */
using Xunit;

namespace minotec.Tests;

/// <summary>Sign in, continue as guest and sign up, as a user does them on the phone.</summary>
[Collection("phone")]
public class SignInTests
{
    private readonly PhoneFixture _app;

    public SignInTests(PhoneFixture app)
    {
        _app = app;
        _app.Reset();
    }

    /// <summary>
    /// True once the phone's route equals the given one, as reported by WaitFor. The match is
    /// exact, so "//HomePage/X" would not count as "//HomePage".
    /// </summary>
    private bool At(string route) => _app.Phone.WaitFor(() => _app.Phone.Route == route);

    [Fact]
    public void SignInStoresTokenAndGoesHomeOrToEmployeeHome()
    {
        _app.SignIn(PhoneFixture.ClientEmail);
        Assert.True(At("//HomePage"));
        // Confirms that the authentication service holds the sign-in, not just that the page
        // changed.
        Assert.True(_app.Phone.Run(() => ServiceLocator.AuthService.IsAuthenticated));

        // There is no reset between the two sign-ins, so signing in as the employee from the
        // client's session must still route to the employee home.
        _app.SignIn(PhoneFixture.EmployeeEmail);
        Assert.True(At("//EmployeeHomePage"));
    }

    [Fact]
    public void EmptyFieldsAndWrongPasswordShowAlerts()
    {
        _app.Phone.Go("//SignInPage");
        _app.Phone.Tap("Sign In");
        Assert.True(_app.Shows("-- alert: Error: Please enter both email and password."));
        _app.Phone.Answer("OK");

        _app.SignIn(PhoneFixture.ClientEmail, "wrong");
        Assert.True(_app.Shows("-- alert: Error: Authentication failed"));
        Assert.False(_app.Phone.Run(() => ServiceLocator.AuthService.IsAuthenticated));
    }

    [Fact]
    public void ContinueAsGuestGoesHomeAsGuest()
    {
        _app.Phone.Go("//SignInPage");
        _app.Phone.Tap("Continue as Guest");
        Assert.True(At("//HomePage"));
        Assert.True(_app.Phone.Run(() => ServiceLocator.AuthService.IsGuest));
    }

    [Fact]
    public void SignInBackGoesToReturnRoute()
    {
        _app.Phone.Go("//ProfileGatewayPage");
        _app.Phone.Tap("Sign in now");
        Assert.True(At("//SignInPage"));
        // Back returns to the page that opened sign-in, not to home.
        _app.Phone.Tap("Back");
        Assert.True(At("//ProfileGatewayPage"));
    }

    [Fact]
    public void SignUpThenSignInWithTheNewAccount()
    {
        // The "N" format gives 32 hex digits with no hyphens, so each run signs up with a new
        // address.
        var email = $"new{Guid.NewGuid():N}@example.com";
        _app.Phone.Go("//SignInPage");
        _app.Phone.Tap("Sign Up");
        _app.Phone.Type("First Name", "Ann");
        _app.Phone.Type("Last Name", "Lee");
        _app.Phone.Type("Phone Number", "555-123-4567");
        _app.Phone.Type("Email", email);
        _app.Phone.Type("Password", "Secret1");
        _app.Phone.Tap("Sign Up");
        // A successful sign up lands back on the sign-in page instead of signing in.
        Assert.True(At("//SignInPage"));

        _app.SignIn(email, "Secret1");
        Assert.True(At("//HomePage"));
    }

    [Fact]
    public void SignUpShowsValidationAlertsAndServerMessage()
    {
        _app.Phone.Go("//SignInPage");
        _app.Phone.Tap("Sign Up");
        _app.Phone.Type("First Name", "Ann");
        _app.Phone.Type("Last Name", "Lee");
        // Email and password are still empty at this point, yet the expected alert is the one
        // about the phone number.
        _app.Phone.Type("Phone Number", "12");
        _app.Phone.Tap("Sign Up");
        Assert.True(_app.Shows("-- alert: Error: Please enter a valid phone number."));
        _app.Phone.Answer("OK");

        _app.Phone.Type("Phone Number", "555-123-4567");
        _app.Phone.Type("Email", PhoneFixture.ClientEmail);
        _app.Phone.Type("Password", "Secret1");
        _app.Phone.Tap("Sign Up");
        Assert.True(_app.Shows("-- alert: Error: An account with this email already exists"));
        // When the server refuses the account, the sign-up page stays open on top of sign-in.
        Assert.Equal("//SignInPage/SignUpPage", _app.Phone.Route);
    }

    [Fact]
    public void SignUpFromGatewayKeepsItsReturnRoute()
    {
        _app.Phone.Go("//TapsGatewayPage");
        _app.Phone.Tap("Create an account");
        Assert.True(At("//TapsGatewayPage/SignUpPage"));
        _app.Phone.Tap("Back");
        Assert.True(At("//TapsGatewayPage"));
    }
}
