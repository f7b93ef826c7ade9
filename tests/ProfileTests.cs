/*
 * Covers the profile pages, settings and password change by signing in through the UI and
 * asserting routes, screen text, alerts and toasts. Every test starts from its own SignIn helper
 * or a Reset. Alerts are matched by their newest message and answered by button label. Tests that
 * change server data use the second client account, and the password test restores the seeded
 * password so later sign-ins still work.
 */
using Android;
using minotec.Services;
using Xunit;

namespace minotec.Tests;

/// <summary>Profile, its gateway, edit profile, settings, change password and the employee's pages.</summary>
[Collection("phone")]
public class ProfileTests
{
    /// <summary>
    /// This account takes the edits, so the first client's seeded profile stays as the other tests
    /// expect. The tests treat its user id as "2".
    /// </summary>
    private const string Client2Email = "client2@example.com";
    private readonly PhoneFixture _app;

    public ProfileTests(PhoneFixture app)
    {
        _app = app;
    }

    private Phone Phone => _app.Phone;

    private void SignIn(string email)
    {
        _app.Reset();
        _app.SignIn(email);
        // Waiting for both conditions keeps later navigation from racing the sign-in page's own
        // redirect.
        Assert.True(Phone.WaitFor(() => ServiceLocator.AuthService.IsAuthenticated && Phone.Route != "//SignInPage"));
    }

    /// <summary>
    /// On failure, the message carries the whole screen dump.
    /// </summary>
    private void AssertRoute(string route) => Assert.True(Phone.WaitFor(() => Phone.Route == route), $"{route} expected:\n{Phone.Screen()}");

    private void AnswerAlert(string message, string button)
    {
        Assert.True(Phone.WaitFor(() => Phone.Alerts.Count > 0), Phone.Screen());
        // Alerts[^1] is the newest alert; its message must match exactly before the button is
        // chosen.
        Assert.Equal(message, Phone.Alerts[^1].Message);
        Phone.Answer(button);
    }

    [Fact]
    public void ProfileShowsTheServersNamePhoneAndEmail()
    {
        SignIn(PhoneFixture.ClientEmail);
        Phone.Go("//ProfilePage");
        Assert.True(_app.Shows("Alice Morgan"));
        Assert.Contains("(555) 123-4567", Phone.Screen());
        Assert.Contains(PhoneFixture.ClientEmail, Phone.Screen());
        // This client has no uploaded photo, so the default image is shown.
        Assert.True(Phone.Screen().Contains("Image default_profile.svg"), Phone.Screen());
    }

    [Fact]
    public void SignedOutProfileButtonOpensTheGatewayWithItsLinks()
    {
        _app.Reset();
        Phone.Go("//QuestionPage");
        Phone.Tap("person");
        AssertRoute("//ProfileGatewayPage");
        Phone.Tap("Sign in now");
        // Checked by page type rather than route.
        Assert.True(Phone.WaitFor(() => Phone.CurrentPage?.GetType().Name == "SignInPage"));
        Phone.Go("//ProfileGatewayPage");
        Phone.Tap("Create an account");
        Assert.True(Phone.WaitFor(() => Phone.CurrentPage?.GetType().Name == "SignUpPage"));
    }

    [Fact]
    public void ProfileLogOutAsksThenSignsOut()
    {
        SignIn(PhoneFixture.ClientEmail);
        Phone.Go("//ProfilePage");
        Phone.Tap("Log Out");
        AnswerAlert("Are you sure you want to log out?", "No");
        // Answering "No" leaves the session signed in.
        Assert.True(ServiceLocator.AuthService.IsAuthenticated);
        Phone.Tap("Log Out");
        AnswerAlert("Are you sure you want to log out?", "Yes");
        AssertRoute("//HomePage");
        Assert.False(ServiceLocator.AuthService.IsAuthenticated);
    }

    [Fact]
    public void EditProfileSavesAndTheProfileReadsItBack()
    {
        SignIn(Client2Email);
        Phone.Go("//ProfilePage");
        Phone.Tap("Edit Profile");
        // Waiting for the loaded email ensures the form holds the server's values before any field
        // is typed.
        Assert.True(_app.Shows($"Entry <Email> = {Client2Email}"));
        Phone.Type("First Name", "Casey");
        Phone.Tap("Save Changes");
        AnswerAlert("Profile updated successfully!", "OK");
        AssertRoute("//ProfilePage");
        // The profile reloads from the server and shows the new first name beside the existing
        // last name.
        Assert.True(_app.Shows("Casey Carter"));
    }

    [Fact]
    public void EditProfileAlertsEachBadFieldAndCancelDiscards()
    {
        SignIn(Client2Email);
        Phone.Go("//EditProfilePage");
        Assert.True(_app.Shows($"Entry <Email> = {Client2Email}"));
        // Each row sets one bad value, saves, expects its alert, then restores the good value, so
        // the next row fails only on its own field. The last row uses another account's email,
        // which the server rejects as already in use.
        foreach (var (field, bad, good, message) in new[]
        {
            ("First Name", " ", "Ben", "Please enter your first name."),
            ("Last Name", "", "Carter", "Please enter your last name."),
            ("Phone Number", "12", "555-234-5678", "Please enter a valid phone number."),
            ("Email", "client2@", Client2Email, "Please enter a valid email address."),
            ("Email", PhoneFixture.ClientEmail, Client2Email, "Email is already in use"),
        })
        {
            Phone.Type(field, bad);
            Phone.Tap("Save Changes");
            AnswerAlert(message, "OK");
            Phone.Type(field, good);
        }
        Phone.Type("Last Name", "Discarded");
        Phone.Tap("Cancel");
        AnswerAlert("Are you sure you want to discard your changes?", "No");
        // Declining the discard prompt keeps the edit page open.
        Assert.Equal("//EditProfilePage", Phone.Route);
        Phone.Tap("Cancel");
        AnswerAlert("Are you sure you want to discard your changes?", "Yes");
        AssertRoute("//ProfilePage");
        Assert.True(_app.Shows(Client2Email));
        // The discarded last name must not appear on the profile, so Cancel saved nothing.
        Assert.DoesNotContain("Discarded", Phone.Screen());
    }

    [Fact]
    public void EditProfilePhotoIsUploadedAfterTheSaveAndShownOnTheProfile()
    {
        var photo = Path.Combine(Path.GetTempPath(), $"photo-{Guid.NewGuid():N}.png");
        // A fresh file name and 16 random bytes keep the cache check from matching leftovers of an
        // earlier run.
        var bytes = Guid.NewGuid().ToByteArray();
        File.WriteAllBytes(photo, bytes);
        SignIn(Client2Email);
        Phone.Go("//EditProfilePage");
        Assert.True(_app.Shows($"Entry <Email> = {Client2Email}"));
        // NextPhoto is the file the phone's picker returns when "Edit" is tapped.
        Phone.NextPhoto = photo;
        Phone.Tap("Edit");
        // The picked file is previewed before any save.
        Assert.Contains($"Image {photo}", Phone.Screen());
        Phone.Tap("Save Changes");
        AnswerAlert("Profile updated successfully!", "OK");
        AssertRoute("//ProfilePage");
        Assert.True(_app.Shows("Image (picture)"));
        // The cache file for this user holds exactly the uploaded bytes, so the upload and the
        // profile's image fetch both ran.
        Assert.Equal(bytes, File.ReadAllBytes(_app.Service<IImageCacheService>().GetCachedImagePath("2")));
    }

    [Fact]
    public void SettingsLinksAlertsAndLogOut()
    {
        SignIn(PhoneFixture.ClientEmail);
        Phone.Go("//ProfilePage");
        Phone.Tap("Settings");
        AssertRoute("//SettingsPage");
        Phone.Tap("Terms and Conditions");
        AnswerAlert("Terms and conditions will be available in a future update.", "OK");
        Phone.Tap("MinoTec account Privacy Notice");
        AnswerAlert("Privacy notice will be available in a future update.", "OK");
        Phone.Tap("Security / Password");
        AssertRoute("//ChangePasswordPage");
        // Back from the change-password page returns to settings.
        Phone.Tap("Back");
        AssertRoute("//SettingsPage");
        Phone.Tap("Agencies");
        AssertRoute("//SavedAgenciesPage");
        Phone.Tap("Back");
        AssertRoute("//SettingsPage");
        Phone.Tap("Back");
        AssertRoute("//ProfilePage");
        Phone.Go("//SettingsPage");
        Phone.Tap("Log Out");
        AnswerAlert("Are you sure you want to log out?", "Yes");
        AssertRoute("//HomePage");
        Assert.False(ServiceLocator.AuthService.IsAuthenticated);
    }

    [Fact]
    public void ChangePasswordToastsItsOwnChecks()
    {
        SignIn(Client2Email);
        Phone.Go("//ChangePasswordPage");
        Phone.Tap("Change Password");
        // The empty-field check comes first; Toasts[^1] is the newest toast.
        Assert.Equal("Please fill in all fields", Phone.Toasts[^1]);
        Phone.Type("Current Password", PhoneFixture.Password);
        Phone.Type("New Password", "abcdefgh");
        Phone.Type("Confirm New Password", "abcdefgX");
        Phone.Tap("Change Password");
        // These two values are both eight characters and differ in the last one, so only the
        // mismatch check can fire.
        Assert.Equal("New passwords do not match", Phone.Toasts[^1]);
        Phone.Type("New Password", "abc");
        Phone.Type("Confirm New Password", "abc");
        Phone.Tap("Change Password");
        // "abc" matches its confirmation but has 3 characters, under the minimum of 8.
        Assert.Equal("New password must be at least 8 characters long", Phone.Toasts[^1]);
    }

    [Fact]
    public void ChangePasswordShowsTheServersRefusalThenChangesAndReturns()
    {
        const string newPassword = "N3wPassw0rd";
        SignIn(Client2Email);
        Phone.Go("//ChangePasswordPage");
        Phone.Type("Current Password", "wrong-password");
        Phone.Type("New Password", newPassword);
        Phone.Type("Confirm New Password", newPassword);
        Phone.Tap("Change Password");
        Assert.Equal("Current password is incorrect", Phone.Toasts[^1]);
        // The server's refusal keeps the page open.
        Assert.Equal("//ChangePasswordPage", Phone.Route);
        Phone.Type("Current Password", PhoneFixture.Password);
        Phone.Tap("Change Password");
        // Changing it back proves the server took the new one, and leaves the seed as it was.
        var restored = Phone.Run(() => ServiceLocator.AuthService.ChangePasswordAsync(newPassword, PhoneFixture.Password)).GetAwaiter().GetResult();
        // Changing back from the new password succeeds only if the UI change really reached the
        // server.
        Assert.True(restored.Success);
        Assert.Equal("Password changed successfully", Phone.Toasts[^1]);
        // After a successful change, the page returns to settings.
        AssertRoute("//SettingsPage");
    }

    [Fact]
    public void EmployeeProfileFromEmployeeSettingsShowsTheEmployee()
    {
        SignIn(PhoneFixture.EmployeeEmail);
        // The employee's person button leads to employee settings, not to a profile.
        Phone.Tap("person");
        AssertRoute("//EmployeeSettingsPage");
        Phone.Tap("Profile");
        AssertRoute("//EmployeeProfilePage");
        Assert.True(_app.Shows("Erin Lopez"));
        Assert.Contains("(555) 345-6789", Phone.Screen());
        Assert.Contains(PhoneFixture.EmployeeEmail, Phone.Screen());
    }

    [Fact]
    public void EmployeeSettingsLinksAlertsAndLogOut()
    {
        SignIn(PhoneFixture.EmployeeEmail);
        Phone.Go("//EmployeeSettingsPage");
        Phone.Tap("Terms and Conditions");
        AnswerAlert("Terms and conditions will be available in a future update.", "OK");
        Phone.Tap("MinoTec account Privacy Notice");
        AnswerAlert("Privacy notice will be available in a future update.", "OK");
        Phone.Tap("Agency");
        AssertRoute("//SavedAgenciesPage");
        Phone.Tap("Back");
        AssertRoute("//EmployeeSettingsPage");
        Phone.Tap("Security / Password");
        AssertRoute("//ChangePasswordPage");
        Phone.Go("//EmployeeSettingsPage");
        Phone.Tap("Back");
        // Back from employee settings goes to the employee profile, whereas the client's settings
        // go back to the client profile.
        AssertRoute("//EmployeeProfilePage");
        Phone.Go("//EmployeeSettingsPage");
        Phone.Tap("Log Out");
        AnswerAlert("Are you sure you want to log out?", "Yes");
        AssertRoute("//HomePage");
        Assert.False(ServiceLocator.AuthService.IsAuthenticated);
    }
}
