/*
 * Drives the authentication service on the phone's UI thread: signing in through the fixture, how
 * token claims set the role, IDs and name, the stored expiry, server validation, guest access,
 * refreshing from preferences, and signing out. A service built with new AuthenticationService
 * inside Phone.Run reads the stored preferences as the app would after a restart. UiCalls lets a
 * test block on an app task that was started on the UI thread.
 */
using System.Globalization;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using Android;
using minotec.Models;
using minotec.Services;
using Xunit;

namespace minotec.Tests;

/// <summary>Runs an app call on the UI thread and waits for its task.</summary>
internal static class UiCalls
{
    /// <summary>
    /// Run starts the call on the UI thread and returns its task; GetAwaiter().GetResult() blocks
    /// the test thread and rethrows the first exception itself, not an AggregateException.
    /// </summary>
    public static T Await<T>(this Phone phone, Func<Task<T>> call) => phone.Run(call).GetAwaiter().GetResult();

    public static void Await(this Phone phone, Func<Task> call) => phone.Run(call).GetAwaiter().GetResult();
}

[Collection("phone")]
public class AuthenticationServiceTests
{
    private readonly PhoneFixture _app;
    private readonly IAuthenticationService _auth;

    public AuthenticationServiceTests(PhoneFixture app)
    {
        _app = app;
        _auth = app.Service<IAuthenticationService>();
    }

    /// <summary>
    /// No signing credentials are given, so the token carries only the listed claims and no real
    /// signature.
    /// </summary>
    private static string Unsigned(params (string Type, string Value)[] claims) =>
        new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: claims.Select(c => new Claim(c.Type, c.Value))));

    /// <summary>
    /// Sign-in finishes asynchronously on the phone, so this waits until the service reports it and
    /// fails the test if that never happens.
    /// </summary>
    private void SignIn(string email)
    {
        _app.Reset();
        _app.SignIn(email);
        Assert.True(_app.Phone.WaitFor(() => _auth.IsAuthenticated));
    }

    [Fact]
    public void SignInKeepsTheTokenForADayWithItsRoleAndClaims()
    {
        SignIn(PhoneFixture.EmployeeEmail);
        _app.Phone.Run(() =>
        {
            // The expiry is stored as a round-trip string, and RoundtripKind keeps it in UTC so
            // the subtraction below is exact; it must lie between 23.9 and 24 hours ahead.
            var expires = DateTime.Parse(Preferences.Get("TokenExpiration", ""), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            Assert.InRange(expires - DateTime.UtcNow, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
            Assert.True(_auth.HasRole(UserRole.Employee));
            Assert.False(_auth.HasRole(UserRole.Supervisor));
            // Employee ID, name and user ID are compared as one tuple in a single assertion.
            Assert.Equal(("E100", "Erin Lopez", "3"), (_auth.GetEmployeeId(), _auth.GetEmployeeName(), _auth.CurrentUserId));
            Assert.True(_auth.CanAccessRoute("//ProfilePage"));
        });
    }

    [Fact]
    public void ClaimsFallBackInOrderAndAnUnreadableTokenSignsOut()
    {
        _app.Reset();
        _app.Phone.Run(() =>
        {
            // The role claim "supervisor" gives Supervisor, and user_id is taken before sub for
            // the employee ID.
            _auth.SetToken(Unsigned(("role", "supervisor"), ("user_id", "7"), ("sub", "s7")));
            Assert.Equal((UserRole.Supervisor, "7"), (_auth.CurrentRole, _auth.GetEmployeeId()));
            _auth.SetToken(Unsigned(("sub", "s8")));
            // With no role or user_id, the role falls back to Client and the ID to sub ("s8"), and
            // there is no name.
            Assert.Equal((UserRole.Client, "s8", null), (_auth.CurrentRole, _auth.GetEmployeeId(), _auth.GetEmployeeName()));
            // A string that cannot be read as a token leaves the service signed out with an empty
            // token.
            _auth.SetToken("not a token");
            Assert.False(_auth.IsAuthenticated);
            Assert.Equal("", _auth.GetToken());
        });
    }

    [Fact]
    public void AnExpiredStoredTokenIsSignedOutAfterARestart()
    {
        SignIn(PhoneFixture.ClientEmail);
        // The stored expiry is moved one minute into the past.
        _app.Phone.Run(() => Preferences.Set("TokenExpiration", DateTime.UtcNow.AddMinutes(-1).ToString("O")));
        var restarted = _app.Phone.Run(() => new AuthenticationService());
        Assert.False(_app.Phone.Await(() => restarted.ValidateToken()));
        _app.Phone.Run(() =>
        {
            Assert.False(restarted.IsAuthenticated);
            Assert.False(restarted.HasRole(UserRole.Client));
            // Once signed out, protected pages are refused but the sign-in page stays reachable.
            Assert.False(restarted.CanAccessRoute("//VisitsPage"));
            Assert.True(restarted.CanAccessRoute("//SignInPage"));
        });
    }

    [Fact]
    public void AGuestReachesOnlyPublicPagesUntilSigningIn()
    {
        _app.Reset();
        _app.Phone.Go("//SignInPage");
        // The guest flow goes through the real sign-in screen, not through the service.
        _app.Phone.Tap("Continue as Guest");
        _app.Phone.Run(() =>
        {
            Assert.True(_auth.IsGuest);
            Assert.False(_auth.IsAuthenticated);
            Assert.False(_auth.HasRole(UserRole.Client));
            Assert.True(_auth.CanAccessRoute("//SearchPage"));
            Assert.False(_auth.CanAccessRoute("//ProfilePage"));
        });
        _app.SignIn(PhoneFixture.ClientEmail);
        // Signing in after browsing as a guest must also clear the guest flag.
        Assert.True(_app.Phone.WaitFor(() => _auth.IsAuthenticated && !_auth.IsGuest));
    }

    [Fact]
    public void ValidateTokenAsksTheServerAtMostEveryFiveMinutes()
    {
        SignIn(PhoneFixture.ClientEmail);
        var token = _app.Phone.Run(() => _auth.GetToken());
        var restarted = _app.Phone.Run(() => new AuthenticationService());
        // A fresh instance with a token the server issued passes validation.
        Assert.True(_app.Phone.Await(() => restarted.ValidateToken()));

        // A token the server rejects still passes on the instance that just stored it.
        _app.Phone.Run(() => restarted.SetToken(token[..token.LastIndexOf('.')] + ".forged"));
        Assert.True(_app.Phone.Await(() => restarted.ValidateToken()));

        // This instance has not checked recently, so it asks the server, which rejects the forged
        // signature; the stored UserToken is then emptied.
        var again = _app.Phone.Run(() => new AuthenticationService());
        Assert.False(_app.Phone.Await(() => again.ValidateToken()));
        Assert.Equal("", _app.Phone.Run(() => Preferences.Get("UserToken", "")));
    }

    [Fact]
    public void RefreshPicksUpATokenStoredOutsideTheService()
    {
        SignIn(PhoneFixture.ClientEmail);
        // The token is written straight to preferences, so the service itself does not know of it.
        _app.Phone.Run(() => Preferences.Set("UserToken", Unsigned(("role", "employee"), ("user_id", "3"))));
        Assert.True(_app.Phone.Await(() => _auth.RefreshAuthenticationState()));
        Assert.Equal(UserRole.Employee, _app.Phone.Run(() => _auth.CurrentRole));
    }

    [Fact]
    public void ClearTokenSignsOutAndEmptiesTheImageCache()
    {
        SignIn(PhoneFixture.EmployeeEmail);
        var images = _app.Service<IImageCacheService>();
        // Three bytes are cached as base64 under the signed-in employee's user ID "3".
        _app.Phone.Await(() => images.CacheImageAsync("3", Convert.ToBase64String(new byte[] { 1, 2, 3 }), "image/png"));
        Assert.True(File.Exists(images.GetCachedImagePath("3")));
        _app.Phone.Run(() => _auth.ClearToken());
        // Signing out removes the whole cache folder, not only the cached file.
        Assert.False(Directory.Exists(Path.GetDirectoryName(images.GetCachedImagePath("3"))));
        // After signing out the role falls back to Client.
        Assert.Equal((false, UserRole.Client), _app.Phone.Run(() => (_auth.IsAuthenticated, _auth.CurrentRole)));
    }
}
