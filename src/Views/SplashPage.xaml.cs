using minotec.Services;
using minotec.Models;
using System.Threading.Tasks;

namespace minotec.Views
{
    public partial class SplashPage : ContentPage
    {
        private readonly IAuthenticationService _authService;

        public SplashPage()
        {
            InitializeComponent();
            _authService = ServiceLocator.AuthService;
        }

        /// <summary>
        /// Runs on every appearance, so returning to this page repeats the three-second wait and
        /// routing.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Any exception in the delay, the auth checks or navigation lands on sign-in; async
            // void gives no caller to report to, so this catch is the only handler.
            try
            {
                // Wait for 3 seconds to show splash screen
                await Task.Delay(3000);

                // Check authentication status and navigate accordingly
                if (_authService.IsAuthenticated)
                {
                    // User is logged in, navigate to appropriate home page
                    if (_authService.CurrentRole == UserRole.Employee)
                    {
                        // The "//" prefix makes an absolute Shell route, replacing the navigation
                        // stack so back cannot return to the splash.
                        await Shell.Current.GoToAsync("//EmployeeHomePage");
                    }
                    else
                    {
                        await Shell.Current.GoToAsync("//HomePage");
                    }
                }
                else
                {
                    // Check if user was in guest mode
                    if (Preferences.Default.Get("IsGuest", false))
                    {
                        // The guest flag is read only when not authenticated; an authenticated
                        // session wins over it.
                        await Shell.Current.GoToAsync("//HomePage");
                    }
                    else
                    {
                        // Navigate to sign-in page
                        await Shell.Current.GoToAsync("//SignInPage");
                    }
                }
            }
            catch (Exception ex)
            {
                // If there's an error, default to sign-in page
                await Shell.Current.GoToAsync("//SignInPage");
            }
        }
    }

    public class GeocodeResult
    {
        public int GeocodedCount { get; set; }
        public bool HasMore { get; set; }
        public int ProcessedCount { get; set; }
    }
}
