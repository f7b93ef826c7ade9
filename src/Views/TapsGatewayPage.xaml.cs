/*
 * Serves as a gateway for users who are not signed in. Each time the page appears, an
 * authenticated user is redirected to VisitsPage. Otherwise the handlers open sign-up or sign-in,
 * both passing returnRoute=TapsGatewayPage, or jump to other Shell pages.
 */
using minotec.Services;

namespace minotec.Views;

public partial class TapsGatewayPage : ContentPage
{
    private readonly IAuthenticationService _authService;
    /// <summary>
    /// Set while the OnAppearing redirect is awaiting, so a repeated appearance during that
    /// navigation returns early instead of starting a second redirect.
    /// </summary>
    private bool _isNavigating = false;
    
    public TapsGatewayPage()
    {
        try
        {
            InitializeComponent();
            _authService = ServiceLocator.AuthService;
        }
        catch (Exception)
        {
        }
    }
    
    protected override async void OnAppearing()
    {
        try
        {
            base.OnAppearing();
            
            // Prevent reentrancy
            if (_isNavigating) return;
            
            // If user is already authenticated, redirect to VisitsPage
            if (_authService.IsAuthenticated)
            {
                _isNavigating = true;
                await Shell.Current.GoToAsync("//VisitsPage");
                _isNavigating = false;
                return;
            }
        }
        catch (Exception)
        {
            // Clears the flag when the redirect throws, so a later appearance can try again.
            _isNavigating = false;
        }
    }
    
    private async void OnCreateAccountClicked(object? sender, EventArgs e)
    {
        try
        {
            // Navigate to SignUpPage with return route back to TapsGatewayPage
            var route = "SignUpPage?returnRoute=TapsGatewayPage";
            // A relative route, so SignUpPage is pushed above this page, with returnRoute passed
            // as a query parameter.
            await Shell.Current.GoToAsync(route);
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to open sign up page", "OK");
        }
    }
    
    private async void OnSignInTapped(object? sender, EventArgs e)
    {
        try
        {
            // The leading slashes make this an absolute Shell route, replacing the navigation
            // stack rather than pushing onto it.
            var signInRoute = "//SignInPage?returnRoute=TapsGatewayPage";
            await Shell.Current.GoToAsync(signInRoute);
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to open sign in page", "OK");
        }
    }
    
    private async void OnHomeClicked(object? sender, EventArgs e)
    {
        // These handlers use absolute top-level routes without query parameters.
        await Shell.Current.GoToAsync("//HomePage");
    }
    
    private async void OnSearchClicked(object? sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//SearchPage");
    }
    
    private async void OnProfileClicked(object? sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//ProfilePage");
    }
    
    private async void OnVisitsClicked(object? sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//VisitsPage");
    }
    
    private async void OnQuestionClicked(object? sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//QuestionPage");
    }
}
