/*
 * Signs a user in by posting the entered email and password as JSON to the configured API's signin
 * endpoint. A returned token is handed to the shared authentication service, and Shell navigation
 * then picks a home page from that service's current role. Each failure stage comes back as a
 * SignInResponse whose message is shown in an alert. Other handlers return to a route supplied
 * through the returnRoute query parameter, continue as a guest through a stored preference flag,
 * or open the sign-up page.
 */
using minotec.Services;
using System.Text;
using System.Text.Json;

namespace minotec.Views;

[QueryProperty("ReturnRoute", "returnRoute")]
public partial class SignInPage : ContentPage
{
    /// <summary>
    /// Read once for all instances. The value is joined directly to "signin", so it must end with a
    /// slash: a base ending in /api/ gives .../api/signin.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private readonly HttpClient _httpClient = new HttpClient();
    private readonly IAuthenticationService _authService;
    private string _returnRoute = "//HomePage";
    /// <summary>
    /// Set while a back navigation is awaited, so repeated taps return early instead of starting a
    /// second GoToAsync.
    /// </summary>
    private bool _isNavigating;

    /// <summary>
    /// Filled by Shell from the returnRoute query parameter named in the QueryProperty attribute;
    /// the back handler prefixes it with two slashes.
    /// </summary>
    public string ReturnRoute
    {
        get => _returnRoute;
        set => _returnRoute = value;
    }

    public SignInPage()
    {
        InitializeComponent();
        // Taken from the service locator, so the token stored here reaches the same service that
        // later reports IsAuthenticated and CurrentRole.
        _authService = ServiceLocator.AuthService;
    }

    private async void OnBackButtonClicked(object sender, EventArgs e)
    {
        try
        {
            // Wait briefly for Shell.Current to initialize
            if (Shell.Current == null)
            {
                await Task.Delay(200);
                // If Shell is still missing after the delay, the tap is ignored without any
                // message.
                if (Shell.Current == null)
                {
                    return;
                }
            }

            if (_isNavigating)
            {
                return;
            }

            _isNavigating = true;
            try
            {
                string targetRoute = !string.IsNullOrEmpty(_returnRoute) ? $"//{_returnRoute}" : "//HomePage";
                await Shell.Current.GoToAsync(targetRoute);
            }
            finally
            {
                // Reset in finally so a failed navigation does not leave later taps blocked.
                _isNavigating = false;
            }
        }
        catch (Exception ex)
        {
            _isNavigating = false;
            System.Diagnostics.Debug.WriteLine($"Back navigation error: {ex}");
            await DisplayAlert("Error", "An unexpected error occurred", "OK");
        }
    }

    private async void OnGuestAccessClicked(object sender, EventArgs e)
    {
        try
        {
            // Mark the session as guest
            Preferences.Default.Set("IsGuest", true);

            // Navigate to home page
            if (Shell.Current != null)
            {
                // The IsGuest flag is written before this check, so it stays set even when Shell
                // is unavailable and the alert is shown.
                await Shell.Current.GoToAsync("//HomePage");
            }
            else
            {
                await DisplayAlert("Error", "Unable to continue as guest", "OK");
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Guest access error: {ex}");
            await DisplayAlert("Error", "An unexpected error occurred", "OK");
        }
    }

    private async void OnSignInClicked(object sender, EventArgs e)
    {
        if (string.IsNullOrWhiteSpace(EmailEntry.Text) || string.IsNullOrWhiteSpace(PasswordEntry.Text))
        {
            await DisplayAlert("Error", "Please enter both email and password.", "OK");
            return;
        }

        try
        {
            // Exceptions from the HTTP call itself, such as a failed connection, are not caught
            // inside SignInAsync and end up in the catch below.
            SignInResponse response = await SignInAsync(EmailEntry.Text, PasswordEntry.Text);
            if (response.IsSuccessful)
            {
                // Clear fields
                EmailEntry.Text = string.Empty;
                PasswordEntry.Text = string.Empty;

                // Check if authentication was successful
                if (_authService.IsAuthenticated)
                {
                    // Determine where to navigate based on role
                    string targetRoute;
                    // Only the Employee role goes to the employee home page; every other role
                    // value goes to HomePage.
                    if (_authService.CurrentRole == minotec.Models.UserRole.Employee)
                    {
                        targetRoute = "//EmployeeHomePage";
                    }
                    else
                    {
                        targetRoute = "//HomePage";
                    }

                    await Shell.Current.GoToAsync(targetRoute);
                }
                else
                {
                    await DisplayAlert("Error", "Failed to authenticate", "OK");
                }
            }
            else
            {
                await DisplayAlert("Error", response.Message, "OK");
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Sign in error: {ex}");
            await DisplayAlert("Error", "An unexpected error occurred", "OK");
        }
    }

    private async void OnSignUpTapped(object sender, EventArgs e)
    {
        var parameters = new Dictionary<string, object>
        {
            { "returnRoute", "//SignInPage" }
        };
        // A relative route pushes SignUpPage onto the current stack and passes the route that
        // sign-up should return to.
        await Shell.Current.GoToAsync("SignUpPage", parameters);
    }

    private async Task<SignInResponse> SignInAsync(string email, string password)
    {
        var requestData = new { email = email, password = password };
        var json = JsonSerializer.Serialize(requestData);
        var content = new StringContent(json, Encoding.UTF8, "application/json");

        var signInUrl = $"{ApiBaseUrl}signin";

        // The body is read before the status check but only used on success; any non-success
        // status gives the generic failure.
        HttpResponseMessage response = await _httpClient.PostAsync(signInUrl, content);
        string responseContent = await response.Content.ReadAsStringAsync();

        if (response.IsSuccessStatusCode)
        {
            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };

            try
            {
                // A body that is not valid JSON throws and becomes "Error processing response";
                // valid JSON without a token becomes "No token received".
                var serverResponse = JsonSerializer.Deserialize<ServerSignInResponse>(responseContent, options);
                if (!string.IsNullOrEmpty(serverResponse?.Token))
                {
                    // The token is stored before returning, so the caller's check of the service's
                    // authentication state sees this sign-in.
                    _authService.SetToken(serverResponse.Token);

                    return new SignInResponse
                    {
                        IsSuccessful = true,
                        Message = serverResponse.Message ?? "Sign in successful",
                        Token = serverResponse.Token
                    };
                }
                return new SignInResponse { IsSuccessful = false, Message = "No token received" };
            }
            catch (Exception)
            {
                return new SignInResponse { IsSuccessful = false, Message = "Error processing response" };
            }
        }

        return new SignInResponse { IsSuccessful = false, Message = "Authentication failed" };
    }
}

/// <summary>
/// Page-level result of SignInAsync. Token is filled only on success, and Message feeds the failure
/// alert.
/// </summary>
public class SignInResponse
{
    public bool IsSuccessful { get; set; }
    public string? Message { get; set; }
    public string? Token { get; set; }
}

/// <summary>
/// Shape of the server's success body, mapped from lowercase message and token fields.
/// </summary>
public class ServerSignInResponse
{
    [System.Text.Json.Serialization.JsonPropertyName("message")]
    public string? Message { get; set; }
    
    [System.Text.Json.Serialization.JsonPropertyName("token")]
    public string? Token { get; set; }
}

public class ErrorResponse
{
    public string Message { get; set; }
} 
