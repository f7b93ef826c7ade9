/*
 * Handles taps on the settings screen. Navigation handlers route to absolute Shell routes and show
 * an alert if navigation throws. Logout confirms first, then clears the token. Terms and privacy
 * only show placeholder alerts.
 */
using minotec.Services;

namespace minotec.Views;

public partial class SettingsPage : ContentPage
{
	private readonly IAuthenticationService _authService;

	public SettingsPage()
	{
		InitializeComponent();
		// Fetched once at construction, so an unregistered auth service makes this constructor
		// throw InvalidOperationException.
		_authService = ServiceLocator.AuthService;
	}

	private async void OnBackClicked(object sender, EventArgs e)
	{
		try
		{
			// The "//" prefix makes the route absolute, replacing the navigation stack instead of
			// pushing a page.
			await Shell.Current.GoToAsync("//ProfilePage");
		}
		catch (Exception)
		{
			await DisplayAlert("Error", "Unable to navigate back", "OK");
		}
	}

	private async void OnAgenciesTapped(object sender, EventArgs e)
	{
		try
		{
			await Shell.Current.GoToAsync("//SavedAgenciesPage");
		}
		catch (Exception)
		{
			await DisplayAlert("Error", "Unable to open agencies page", "OK");
		}
	}

	private async void OnSecurityTapped(object sender, EventArgs e)
	{
		try
		{
			await Shell.Current.GoToAsync("//ChangePasswordPage");
		}
		catch (Exception)
		{
			await DisplayAlert("Error", "Unable to open security settings", "OK");
		}
	}

	private async void OnLogOutTapped(object sender, EventArgs e)
	{
		var result = await DisplayAlert("Confirm Logout", 
			"Are you sure you want to log out?", 
			"Yes", "No");
			
		if (result)
		{
			try
			{
				// The token is cleared before navigating, so if navigation fails the user is still
				// logged out when the error alert appears.
				_authService.ClearToken();
				await Shell.Current.GoToAsync("//HomePage");
			}
			catch (Exception)
			{
				await DisplayAlert("Error", "Failed to log out", "OK");
			}
		}
	}

	private async void OnTermsTapped(object sender, EventArgs e)
	{
		await DisplayAlert("Terms and Conditions", 
			"Terms and conditions will be available in a future update.", 
			"OK");
	}

	private async void OnPrivacyTapped(object sender, EventArgs e)
	{
		await DisplayAlert("Privacy Notice", 
			"Privacy notice will be available in a future update.", 
			"OK");
	}
}
