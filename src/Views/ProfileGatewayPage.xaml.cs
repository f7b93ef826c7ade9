/*
 * Serves as the entry page for the profile tab. When it appears, it checks the authentication
 * service and sends signed-in users on to the profile route through Shell navigation. Signed-out
 * users stay here and can open sign-up or sign-in, each given a returnRoute query naming this
 * page. The remaining handlers switch the bottom-bar tabs by absolute Shell routes.
 */
using minotec.Services;

namespace minotec.Views;

public partial class ProfileGatewayPage : ContentPage
{
    private readonly IAuthenticationService _authService;

    public ProfileGatewayPage()
    {
        try
        {
            InitializeComponent();
            // If InitializeComponent throws, this assignment is skipped and the field stays null,
            // so the later IsAuthenticated reads throw and land in their catch blocks.
            _authService = ServiceLocator.AuthService;
        }
        catch (Exception)
        {
            // Silently fail if initialization fails
        }
    }

    /// <summary>
    /// Errors are caught here because an async void override returns no task that could surface
    /// them.
    /// </summary>
    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            
            // A signed-in user is sent on to the profile; a signed-out one stays on this page
            if (_authService.IsAuthenticated)
            {
                // The leading "//" makes this an absolute route, which replaces the navigation
                // stack instead of pushing onto it.
                await Shell.Current.GoToAsync("//ProfilePage");
                return ;
            }
            
            await LoadUserProfile();
        }
        catch (Exception)
        {
            // Silently fail if navigation check fails
        }
    }

    private async Task LoadUserProfile()
    {
        try
        {
            if (!_authService.IsAuthenticated)
            {
                return;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to load profile", "OK");
        }
    }


    private async void OnCreateAccountClicked(object sender, EventArgs e)
    {
        try
        {
            // Navigate to signup page with return route to profile
            var route = "SignUpPage?returnRoute=ProfileGatewayPage";
            // A route without "//" is relative, so SignUpPage is pushed on top of this page.
            await Shell.Current.GoToAsync(route);
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to open sign up page", "OK");
        }
    }

    private async void OnSignInTapped(object sender, EventArgs e)
    {
        try
        {
            await Shell.Current.GoToAsync("//SignInPage?returnRoute=ProfileGatewayPage");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to open sign in page", "OK");
        }
    }

    // Bottom Navigation Event Handlers
    private async void OnHomeClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//HomePage");
    }

    private async void OnSearchClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//SearchPage");
    }

    private async void OnProfileClicked(object sender, EventArgs e)
    {
        // Already on Profile page
        await Task.CompletedTask;
    }

    private async void OnVisitsClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//VisitsPage");
    }

    private async void OnQuestionClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//QuestionPage");
    }
}
