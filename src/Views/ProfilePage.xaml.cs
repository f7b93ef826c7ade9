/*
 * Shows the signed-in user's profile: name, formatted phone number, email and profile picture,
 * plus handlers for logging out and moving to other Shell routes. Each time the page appears it
 * checks authentication and reads the user_id claim from the JWT. If either is missing it
 * redirects to the gateway page; otherwise it runs the profile fetch and the image load
 * concurrently. Profile text comes from a bearer-authenticated GET to the configured API, and the
 * picture comes from the injected cache service keyed by that user id. The "refresh" and
 * "imageUpdated" query parameters each re-trigger only one of the two loads, and all UI changes
 * are marshalled to the main thread.
 */
using System.Net.Http.Json;
using System.Web;
using CommunityToolkit.Maui.Views;
using Mopups.Services;
using SocketIOClient;
using System.Net.Http.Headers;
using minotec.Services;
using System.Text.Json;
using System.Security.Claims;
using System.IdentityModel.Tokens.Jwt;

namespace minotec.Views;

[QueryProperty(nameof(ShouldRefresh), "refresh")]
[QueryProperty(nameof(ImageUpdated), "imageUpdated")]
public partial class ProfilePage : ContentPage
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Read once from configuration and joined directly to "user-profile" with no separator, so the
    /// configured value has to supply the trailing slash itself.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private readonly IAuthenticationService _authService;
    private readonly IImageCacheService _imageCacheService;
    /// <summary>
    /// Set at the start of LoadProfileImage and cleared in its finally block. A load that is not
    /// forced returns immediately while this is true.
    /// </summary>
    private bool _isLoadingImage;
    private bool _shouldRefresh;
    private bool _imageUpdated;

    // This property will be set automatically when navigation occurs
    public bool ShouldRefresh
    {
        get => _shouldRefresh;
        // Shell assigns this when navigation carries refresh=true. A false value is only stored.
        // The reload is queued on the main thread and not awaited, so the setter returns at once.
        set
        {
            _shouldRefresh = value;
            if (_shouldRefresh)
            {
                // Only reload the profile data, skip refreshing agencies
                MainThread.BeginInvokeOnMainThread(async () => await LoadUserProfile());
            }
        }
    }
    
    
    public bool ImageUpdated
    {
        get => _imageUpdated;
        // For imageUpdated=true, forceRefresh is passed through to the cache service, and it also
        // lets this load start even while another image load is in progress.
        set
        {
            _imageUpdated = value;
            if (_imageUpdated)
            {
                // Force refresh when image is updated
                MainThread.BeginInvokeOnMainThread(async () => await LoadProfileImage(forceRefresh: true));
            }
        }
    }

    /// <summary>
    /// Both tasks are started before either is awaited, so they run concurrently. Any exception
    /// from either one is swallowed.
    /// </summary>
    private async Task LoadProfileData(bool forceRefresh = false)
    {
        try
        {
            // Load profile data first
            var loadProfileTask = LoadUserProfile();
            
            // Load profile image
            var loadImageTask = LoadProfileImage(forceRefresh);
            
            // Simultaneously wait for both, but don't force sequence
            await Task.WhenAll(loadProfileTask, loadImageTask);
        }
        catch (Exception ex)
        {
            // Silently handle any errors
        }
    }

    public ImageSource CurrentProfileImage { get; set; }

    private bool _isFirstLoad = true;

    /// <summary>
    /// The auth service comes from ServiceLocator and the image cache is injected. Every exception
    /// is caught here, including the ArgumentNullException for a null cache service, so the page is
    /// still constructed.
    /// </summary>
    public ProfilePage(IImageCacheService imageCacheService)
    {
        try
        {
            InitializeComponent();
            // The page owns this client. LoadUserProfile resets its default Authorization header
            // on every call.
            _httpClient = new HttpClient(new HttpClientHandler());

            _authService = ServiceLocator.AuthService;

            _imageCacheService = imageCacheService ?? throw new ArgumentNullException(nameof(imageCacheService));
            
            ProfileImage.Source = "default_profile.svg";
        }
        catch (Exception ex)
        {
            // Silently handle initialization error
        }
    }

    /// <summary>
    /// Only digits are kept. For example, "555.123.4567" gives "5551234567", which has 10 digits
    /// and becomes "(555) 123-4567". "+1 555 123 4567" has 11 digits, so it is returned unchanged.
    /// </summary>
    private string FormatPhoneNumber(string phoneNumber)
    {
        // Remove any non-digit characters
        string digits = new string(phoneNumber.Where(char.IsDigit).ToArray());

        // Format as (###) ###-####
        if (digits.Length == 10)
        {
            return $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}";
        }
    
        // Return original if not standard format
        return phoneNumber;
    }

    /// <summary>
    /// Clears the image and shows the spinner, then falls back to the default image if there is no
    /// authentication, no token or no user_id. Otherwise it asks the cache service for the user's
    /// image. Every exit path, including the early returns, goes through finally.
    /// </summary>
    private async Task LoadProfileImage(bool forceRefresh = false)
    {
        // Prevent multiple simultaneous loads
        if (_isLoadingImage && !forceRefresh)
            return;

        try
        {
            _isLoadingImage = true;
            
            // Pre-set loading state
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ProfileImage.Source = null;
                ImageLoadingIndicator.IsVisible = true;
                ImageLoadingIndicator.IsRunning = true;
            });

            if (!_authService.IsAuthenticated)
            {
                MainThread.BeginInvokeOnMainThread(() => ProfileImage.Source = "default_profile.svg");
                return;
            }

            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                MainThread.BeginInvokeOnMainThread(() => ProfileImage.Source = "default_profile.svg");
                return;
            }

            var handler = new JwtSecurityTokenHandler();
            // The token is only decoded to read a claim. The "as" cast yields null for a token
            // that is not a JWT, which leads to the default image. A malformed string throws and
            // is handled by the outer catch.
            var jwtToken = handler.ReadToken(token) as JwtSecurityToken;
            var userId = jwtToken?.Claims.FirstOrDefault(claim => claim.Type == "user_id")?.Value;

            if (string.IsNullOrEmpty(userId))
            {
                MainThread.BeginInvokeOnMainThread(() => ProfileImage.Source = "default_profile.svg");
                return;
            }

            // Get image from cache or server
            var imageSource = await _imageCacheService.GetImageAsync(userId, forceRefresh);

            // Additional delay to ensure image is fully loaded
            await Task.Delay(100);

            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    if (imageSource != null)
                    {
                        // Nullify before re-setting
                        ProfileImage.Source = null;
                        // Blocks the main thread for 50 ms between the null assignment and the new
                        // source.
                        Task.Delay(50).Wait();
                        
                        ProfileImage.Source = imageSource;
                        // Tracks whatever source is now displayed. The inner catch below resets
                        // the control but leaves this property as it was.
                        CurrentProfileImage = imageSource;
                    }
                    else
                    {
                        ProfileImage.Source = "default_profile.svg";
                        CurrentProfileImage = ImageSource.FromFile("default_profile.svg");
                    }
                }
                catch (Exception ex)
                {
                    ProfileImage.Source = "default_profile.svg";
                }
            });
        }
        catch (Exception ex)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ProfileImage.Source = "default_profile.svg";
                CurrentProfileImage = ImageSource.FromFile("default_profile.svg");
            });
        }
        finally
        {
            // Hides the spinner on every exit. The flag is cleared right away, even if posted UI
            // updates are still pending.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                ImageLoadingIndicator.IsVisible = false;
                ImageLoadingIndicator.IsRunning = false;
            });
            
            _isLoadingImage = false;
        }
    }

    /// <summary>
    /// The token is cleared only after the user confirms. Navigation to HomePage follows the clear.
    /// </summary>
    private async void OnLogoutClicked(object sender, EventArgs e)
    {
        try
        {
            bool confirm = await DisplayAlert("Confirm Logout",
                "Are you sure you want to log out?",
                "Yes", "No");

            if (confirm)
            {
                _authService.ClearToken();
                await Shell.Current.GoToAsync("//HomePage");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to log out", "OK");
        }
    }

    /// <summary>
    /// Any exception, an unauthenticated state or a token without user_id sends the user to
    /// ProfileGatewayPage. The outer catch also covers a failed navigation inside the inner catch.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            if (!_authService.IsAuthenticated)
            {
                await Shell.Current.GoToAsync("//ProfileGatewayPage");
                return;
            }

            try
            {
                var token = _authService.GetToken();
                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;
                var userId = jwtToken?.Claims.FirstOrDefault(claim => claim.Type == "user_id")?.Value;

                if (string.IsNullOrEmpty(userId))
                {
                    await Shell.Current.GoToAsync("//ProfileGatewayPage");
                    return;
                }

                // Only load profile data, skip agencies until needed
                var loadProfileTask = LoadUserProfile();
                // Forced on every appearance, so this load also bypasses the in-progress guard.
                var loadImageTask = LoadProfileImage(forceRefresh: true);

                await Task.WhenAll(loadProfileTask, loadImageTask);
            }
            catch (Exception ex)
            {
                await Shell.Current.GoToAsync("//ProfileGatewayPage");
            }
        }
        catch (Exception ex)
        {
            await Shell.Current.GoToAsync("//ProfileGatewayPage");
        }
    }

    private void LogImageDetails(ImageSource source)
    {
        if (source == null)
		return;

        if (source is FileImageSource fileSource)
        {
        }
        else if (source is UriImageSource uriSource)
        {
        }
    }

    /// <summary>
    /// A cancelled picker returns null and is skipped. The read stream is disposed when the if
    /// block ends. Failures show the exception message in an alert.
    /// </summary>
    private async void OnProfileImageTapped(object sender, TappedEventArgs e)
    {
        try
        {
            var photo = await MediaPicker.PickPhotoAsync();
            if (photo != null)
            {
                using var stream = await photo.OpenReadAsync();
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to pick photo: " + ex.Message, "OK");
        }
    }

    // GET: Fetch User Profile from Server
    private async Task LoadUserProfile()
    {
        try
        {
            if (!_authService.IsAuthenticated)
                return;

            // Set the authorization header
            var token = _authService.GetToken();
            // Set on the client's defaults on each call, so later requests carry the latest token.
            _httpClient.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.GetAsync($"{ApiBaseUrl}user-profile");
            // The body is read before the status is checked, whatever the response code.
            var content = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                // System.Text.Json matches property names exactly by default, which is why
                // UserProfileData uses snake_case names. A JSON null body deserializes to null,
                // and the resulting exception on the next lines ends in the generic error alert.
                var userData = JsonSerializer.Deserialize<UserProfileData>(content);

                // Update UI on main thread
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    NameLabel.Text = $"{userData.first_name} {userData.last_name}";
                    PhoneLabel.Text = FormatPhoneNumber(userData.phone);
                    EmailLabel.Text = userData.email;
                });


            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                // Token expired or invalid
                _authService.ClearToken();
                // A 401 discards the stored token and goes to sign-in without an alert. Other
                // failure codes fall through to the error alert below.
                await Shell.Current.GoToAsync("//SignInPage");
            }
            else
            {
                await DisplayAlert("Error", "Failed to load profile", "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to load profile", "OK");
        }
    }

    private async void OnEditProfileClicked(object sender, EventArgs e)
    {
        try
        {
            // Navigation errors are caught and reported instead of escaping the async void
            // handler.
            await Shell.Current.GoToAsync("///EditProfilePage");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to open edit profile", "OK");
        }
    }

    private async void OnSettingsClicked(object sender, EventArgs e)
    {
        try
        {
            // Simple direct navigation without relative paths
            await Shell.Current.GoToAsync("///SettingsPage");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to open settings", "OK");
        }
    }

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
    

    /// <summary>
    /// Each property must match its JSON key exactly. A missing key leaves the property null, and a
    /// null phone makes FormatPhoneNumber throw, which is reported through LoadUserProfile's catch.
    /// </summary>
    private class UserProfileData
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
}
