/*
 * Lets the user change their password. Three two-way bindable properties hold the entered values,
 * and the page is its own binding context. The submit handler checks those values locally, then
 * passes the current and new password to the authentication service. Results appear as short
 * toasts, and both a successful change and the back button go to the SettingsPage route. A flag
 * and a disabled button stop a second tap from starting another request.
 */
using CommunityToolkit.Maui.Alerts;
using minotec.Services;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Core;
using System.Text.Json;

namespace minotec.Views;

public partial class ChangePasswordPage : ContentPage
{
    private readonly IAuthenticationService _authService;
    /// <summary>
    /// Set for one whole submit and checked first, so taps made while the service call is awaited
    /// are ignored.
    /// </summary>
    private bool _isProcessing;

    /// <summary>
    /// Each property defaults to an empty string, so validation sees empty rather than null before
    /// anything is typed.
    /// </summary>
    public static readonly BindableProperty CurrentPasswordProperty = BindableProperty.Create(
        nameof(CurrentPassword), typeof(string), typeof(ChangePasswordPage), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty NewPasswordProperty = BindableProperty.Create(
        nameof(NewPassword), typeof(string), typeof(ChangePasswordPage), string.Empty, BindingMode.TwoWay);

    public static readonly BindableProperty ConfirmPasswordProperty = BindableProperty.Create(
        nameof(ConfirmPassword), typeof(string), typeof(ChangePasswordPage), string.Empty, BindingMode.TwoWay);

    public string CurrentPassword
    {
        get => (string)GetValue(CurrentPasswordProperty);
        set => SetValue(CurrentPasswordProperty, value);
    }

    public string NewPassword
    {
        get => (string)GetValue(NewPasswordProperty);
        set => SetValue(NewPasswordProperty, value);
    }

    public string ConfirmPassword
    {
        get => (string)GetValue(ConfirmPasswordProperty);
        set => SetValue(ConfirmPasswordProperty, value);
    }

    public ChangePasswordPage()
    {
        InitializeComponent();
        _authService = ServiceLocator.AuthService;
        // Bindings in the page resolve against the page's own password properties.
        BindingContext = this;
    }

    private async void OnBackButtonClicked(object sender, EventArgs e)
    {
        try
        {
            await Shell.Current.GoToAsync("//SettingsPage");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to navigate back", "OK");
        }
    }

    private async void OnChangePasswordClicked(object sender, EventArgs e)
    {
        if (_isProcessing)
            return;

        try
        {
            _isProcessing = true;
            ChangePasswordButton.IsEnabled = false;
            ChangePasswordButton.Text = "Changing Password...";

            // Each validation failure returns from inside the try, so the finally block still
            // re-enables the button and restores its label.
            if (string.IsNullOrEmpty(CurrentPassword) || string.IsNullOrEmpty(NewPassword) || string.IsNullOrEmpty(ConfirmPassword))
            {
                await Toast.Make("Please fill in all fields", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                return;
            }

            // The comparison is exact and case-sensitive: "Secret12" and "secret12" count as a
            // mismatch.
            if (NewPassword != ConfirmPassword)
            {
                await Toast.Make("New passwords do not match", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                return;
            }

            // Length counts UTF-16 characters: a 7-character password is rejected here, while an
            // 8-character one goes on to the service.
            if (NewPassword.Length < 8)
            {
                await Toast.Make("New password must be at least 8 characters long", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                return;
            }

            // The service returns a success flag and a message, and the message is shown only when
            // the change fails.
            var (success, message) = await _authService.ChangePasswordAsync(CurrentPassword, NewPassword);

            if (success)
            {
                await Toast.Make("Password changed successfully", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
                // Clear the form
                CurrentPasswordEntry.Text = string.Empty;
                NewPasswordEntry.Text = string.Empty;
                ConfirmPasswordEntry.Text = string.Empty;
                // The page is opened by an absolute route, so there is no level to go back to:
                // like the back button, it returns to the SettingsPage route.
                await Shell.Current.GoToAsync("//SettingsPage");
            }
            else
            {
                await Toast.Make(message, CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
            }
        }
        catch (Exception ex)
        {
            // Any exception ends here with a generic toast, whether it comes from the service call
            // or from navigation after a success.
            await Toast.Make("Failed to change password", CommunityToolkit.Maui.Core.ToastDuration.Short, 14).Show();
        }
        finally
        {
            _isProcessing = false;
            ChangePasswordButton.IsEnabled = true;
            ChangePasswordButton.Text = "Change Password";
        }
    }
}
