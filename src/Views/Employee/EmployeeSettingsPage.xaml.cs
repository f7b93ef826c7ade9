/*
 * Code-behind for an employee settings screen whose tap handlers send the user to other pages
 * through absolute Shell routes and handle logout. Logout uses the auth service fetched from the
 * service locator in the constructor to clear the stored token, then goes to the home route.
 * Navigation failures are caught and shown as alerts so they do not escape the async void
 * handlers. Terms and privacy taps only show informational alerts.
 */
using minotec.Services;

namespace minotec.Views.Employee
{
    public partial class EmployeeSettingsPage : ContentPage
    {
        /// <summary>
        /// Resolved once at construction and used only by the logout handler.
        /// </summary>
        private readonly IAuthenticationService _authService;

        public EmployeeSettingsPage()
        {
            InitializeComponent();
            _authService = ServiceLocator.AuthService;
        }

        private async void OnBackClicked(object sender, EventArgs e)
        {
            // The "//" prefix makes this an absolute Shell route, so Back replaces the current
            // stack with the profile page rather than popping one level.
            try
            {
                await Shell.Current.GoToAsync("//EmployeeProfilePage");
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Unable to navigate back", "OK");
            }
        }

        private async void OnProfileTapped(object sender, EventArgs e)
        {
            try
            {
                await Shell.Current.GoToAsync("//EmployeeProfilePage");
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "Unable to open profile page", "OK");
            }
        }

        private async void OnAgencyTapped(object sender, EventArgs e)
        {
            try
            {
                // Navigate to the saved agencies page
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
            bool answer = await DisplayAlert("Confirm Logout",
                "Are you sure you want to log out?", "Yes", "No");

            // Choosing "No" leaves the handler without clearing anything or navigating.
            if (answer)
            {
                try
                {
                    // The token is cleared before navigating, so if GoToAsync throws, the failure
                    // alert shows even though the token is already gone.
                    _authService.ClearToken();

                    // Navigate to home page after logout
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
            await DisplayAlert("Terms and Conditions", "Terms and conditions will be available in a future update.", "OK");
        }

        private async void OnPrivacyTapped(object sender, EventArgs e)
        {
            await DisplayAlert("Privacy Notice", "Privacy notice will be available in a future update.", "OK");
        }
    }
}
