/*
 * Runs a profile-editing page: on appearing it checks sign-in, then concurrently fills four text
 * entries from the user-profile endpoint and shows the profile picture from the image cache
 * service, keyed by the user_id claim read from the JWT. Either picker handler stores a chosen
 * photo's path in _selectedImagePath, which is what makes saving upload it. Saving validates the
 * entries, posts them to update-profile, then uploads a picked photo to profile-image, clears that
 * user's cached image and navigates to ProfilePage. Every request goes through one static
 * HttpClient whose Authorization header is overwritten with the current bearer token just before
 * each call, and a 401 response clears the token and routes to SignInPage.
 */
using minotec.Services;

namespace minotec.Views;

public partial class EditProfilePage : ContentPage
{
    /// <summary>
    /// Static, so all page instances share it; because each method sets
    /// DefaultRequestHeaders.Authorization before sending, the header carries whichever token was
    /// set last.
    /// </summary>
    private static readonly HttpClient _httpClient = new HttpClient(new HttpClientHandler());
    private readonly IAuthenticationService _authService;
    private readonly IImageCacheService _imageCacheService;
    /// <summary>
    /// Re-entry guard for LoadProfileImage: a call made while one is running returns at once, and
    /// the finally block resets it.
    /// </summary>
    private bool _isLoadingImage;
    private ImageSource _selectedImage;
    /// <summary>
    /// Set by OnChangePhotoClicked or OnImageEditClicked; while non-null, OnSaveChangesClicked
    /// attempts an upload of this file.
    /// </summary>
    private string _selectedImagePath;
    /// <summary>
    /// Read once when the type is initialized; paths such as user-profile are appended with no
    /// separator, so the value must end with a slash.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];

    public EditProfilePage(IImageCacheService imageCacheService)
    {
        InitializeComponent();

        _imageCacheService = imageCacheService ?? throw new ArgumentNullException(nameof(imageCacheService));
        // The auth service comes from the static locator rather than the constructor, so the page
        // cannot be built before that locator has been set.
        _authService = ServiceLocator.AuthService ?? throw new InvalidOperationException("Authentication service not initialized");

    }


    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            // Unauthenticated users go to ProfileGatewayPage, and neither load is started.
            if (!_authService.IsAuthenticated)
            {
                await Shell.Current.GoToAsync("//ProfileGatewayPage");
                return;
            }

            // Load user data and profile image in parallel
            var userDataTask = LoadUserProfile();
            // Passes forceRefresh true to the cache service on every appearance of the page.
            var imageTask = LoadProfileImage(true);

            // Both loads run at once; LoadUserProfile catches its own exceptions, and
            // LoadProfileImage catches those raised after its first UI update.
            await Task.WhenAll(userDataTask, imageTask);
        }
        catch (Exception)
        {
        }


    }



    /// <summary>
    /// Fetches the profile and fills the four entries; a 401 clears the token and goes to sign-in,
    /// while any other failure status or exception shows an alert and pops back one page.
    /// </summary>
    private async Task LoadUserProfile()
    {
        try
        {
            if (!_authService.IsAuthenticated)
            {
                await Shell.Current.GoToAsync("///SignInPage");
                return;
            }

            string token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                await Shell.Current.GoToAsync("///SignInPage");
                return;
            }

            // Must be set before the GET because the header lives on the shared client, not on the
            // request.
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.GetAsync($"{ApiBaseUrl}user-profile");
            var responseContent = await response.Content.ReadAsStringAsync();


            if (response.IsSuccessStatusCode)
            {
                // Default options bind JSON keys case-sensitively to the snake_case properties; a
                // body of null gives a null userData, and the ?. operators then set each entry to
                // null.
                var userData = System.Text.Json.JsonSerializer.Deserialize<UserProfileData>(responseContent);

                // Update UI on main thread

                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    FirstNameEntry.Text = userData?.first_name;
                    LastNameEntry.Text = userData?.last_name;
                    PhoneEntry.Text = userData?.phone;
                    EmailEntry.Text = userData?.email;
                });
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                _authService.ClearToken();
                await Shell.Current.GoToAsync("///SignInPage");
            }
            else
            {
                await DisplayAlert("Error", "Failed to load profile data", "OK");
                await Shell.Current.GoToAsync("..");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to load profile data", "OK");
            await Shell.Current.GoToAsync("..");
        }
    }

    /// <summary>
    /// Property names mirror the server's snake_case keys so default System.Text.Json options bind
    /// them without attributes.
    /// </summary>
    private class UserProfileData
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
    }
    /// <summary>
    /// Shows the picked image file at once; only the path and source are kept, and nothing is sent
    /// until Save.
    /// </summary>
    private async void OnChangePhotoClicked(object sender, EventArgs e)
    {
        try
        {
            var result = await FilePicker.PickAsync(new PickOptions
            {
                PickerTitle = "Select Profile Photo",
                FileTypes = FilePickerFileType.Images
            });

            if (result != null)
            {
                _selectedImagePath = result.FullPath;
                _selectedImage = ImageSource.FromFile(_selectedImagePath);
                ProfileImage.Source = _selectedImage;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to select image", "OK");
        }
    }

    // Method to load profile image
    private async Task LoadProfileImage(bool forceRefresh = false)
    {
        // Returns before showing the indicator, so an overlapping call leaves the running load's
        // indicator in charge.
        if (_isLoadingImage) return;

        try
        {
            _isLoadingImage = true;

            // Show loading indicator
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                ImageLoadingIndicator.IsVisible = true;
                ImageLoadingIndicator.IsRunning = true;
            });

            // Check authentication
            if (!_authService.IsAuthenticated)
            {
                // A string converts implicitly to a file ImageSource; every early exit below falls
                // back to this same default picture.
                ProfileImage.Source = "default_profile.png";
                return;
            }

            // Get the current JWT token
            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                ProfileImage.Source = "default_profile.png";
                return;
            }

            // Parse the JWT token to get the user id claim
            var tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
            System.IdentityModel.Tokens.Jwt.JwtSecurityToken jwtToken = null;

            try
            {
                // ReadToken only parses the token without checking its signature, and it throws on
                // a malformed string, which the catch turns into the default picture.
                jwtToken = tokenHandler.ReadToken(token) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
            }
            catch (Exception ex)
            {
                ProfileImage.Source = "default_profile.png";
                return;
            }

            if (jwtToken == null)
            {
                ProfileImage.Source = "default_profile.png";
                return;
            }

            // Extract the user id claim
            var userId = jwtToken.Claims.FirstOrDefault(claim => claim.Type == "user_id")?.Value;

            // The claim type must match user_id exactly; if it is absent, no cache lookup is made.
            if (string.IsNullOrEmpty(userId))
            {
                ProfileImage.Source = "default_profile.png";
                return;
            }

            // Try to get image from cache
            ImageSource imageSource = await Task.Run(async () =>
            {
                // Runs off the UI thread; any cache exception becomes null, which the next block
                // maps to the default picture.
                try
                {
                    return await _imageCacheService.GetImageAsync(userId, forceRefresh);
                }
                catch (Exception ex)
                {
                    return null;
                }
            });

            // Update UI on main thread
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                if (imageSource != null)
                {
                    ProfileImage.Source = imageSource;
                }
                else
                {
                    ProfileImage.Source = "default_profile.png";
                }
            });
        }
        catch (Exception ex)
        {
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                ProfileImage.Source = "default_profile.png";
            });
        }
        finally
        {
            // Runs on every exit, including the early returns above, so the guard is released and
            // the indicator hidden even when no lookup happened.
            _isLoadingImage = false;

            // Hide loading indicator
            await MainThread.InvokeOnMainThreadAsync(() =>
            {
                ImageLoadingIndicator.IsVisible = false;
                ImageLoadingIndicator.IsRunning = false;
            });
        }
    }

    /// <summary>
    /// Returns true only for a success status from user-profile; any exception gives false, and the
    /// shared Authorization header is left set to this token.
    /// </summary>
    private async Task<bool> ValidateToken(string token)
    {
        try
        {
            _httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.GetAsync($"{ApiBaseUrl}user-profile");
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Unlike OnChangePhotoClicked, this displays the photo through a stream factory instead of a
    /// file source, and shows the exception message on failure.
    /// </summary>
    private async void OnImageEditClicked(object sender, EventArgs e)
    {
        try
        {
            var result = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
            {
                Title = "Select a profile picture"
            });

            if (result != null)
            {
                // The path is kept for the upload at save time; each load of the image opens the
                // file afresh, and the loader disposes that stream.
                _selectedImagePath = result.FullPath;
                ProfileImage.Source = ImageSource.FromStream(_ => result.OpenReadAsync());
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"Unable to load image: {ex.Message}", "OK");
        }
    }

    /// <summary>
    /// Returns true with no path so that a save without a new photo still succeeds; false means an
    /// alert has already been shown.
    /// </summary>
    private async Task<bool> UploadProfileImage()
    {
        if (string.IsNullOrEmpty(_selectedImagePath))
            return true; // Return true if there's no image to upload

        try
        {
            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                await DisplayAlert("Error", "Authentication required", "OK");
                return false;
            }

            using var multipartContent = new MultipartFormDataContent();
            // Reads the whole file into memory; the part is always labelled image/jpeg and named
            // profile.jpg, whatever format was picked.
            var imageContent = new ByteArrayContent(await File.ReadAllBytesAsync(_selectedImagePath));
            imageContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("image/jpeg");

            // The server receives the file under the form field name image.
            multipartContent.Add(imageContent, "image", "profile.jpg");

            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.PostAsync($"{ApiBaseUrl}profile-image", multipartContent);

            if (response.IsSuccessStatusCode)
            {

                // Wait a brief moment to ensure the server has processed the image
                await Task.Delay(500);

                // Clear the cache for this user's image to force a refresh
                var tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                var jwtToken = tokenHandler.ReadToken(token) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
                var userId = jwtToken?.Claims.FirstOrDefault(claim => claim.Type == "user_id")?.Value;
                if (!string.IsNullOrEmpty(userId))
                {
                    // Removes the cached copy so the next LoadProfileImage has to fetch the newly
                    // uploaded picture.
                    await _imageCacheService.ClearCacheAsync(userId);
                }

                return true;
            }
            else
            {
                // The raw response body is shown to the user as-is.
                var responseText = await response.Content.ReadAsStringAsync();
                await DisplayAlert("Error", $"Failed to upload image: {responseText}", "OK");
                return false;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to upload profile image", "OK");
            return false;
        }
    }
    /// <summary>
    /// Does the same fetch as LoadUserProfile, but a missing token throws into its own catch, and
    /// the entries are updated through BeginInvokeOnMainThread, which queues the work without
    /// waiting, so the method can finish before the fields change.
    /// </summary>
    private async Task LoadCurrentUserData()
    {
        try
        {
            if (_authService == null)
            {
                throw new InvalidOperationException("Authentication service is not initialized");
            }

            string token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                throw new InvalidOperationException("Authentication token is missing");
            }

            _httpClient.DefaultRequestHeaders.Authorization =
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.GetAsync($"{ApiBaseUrl}user-profile");
            var content = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                var userData = System.Text.Json.JsonSerializer.Deserialize<UserProfileData>(content);

                // Update UI on main thread
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    FirstNameEntry.Text = userData.first_name;
                    LastNameEntry.Text = userData.last_name;
                    PhoneEntry.Text = userData.phone;
                    EmailEntry.Text = userData.email;
                });
            }
            else
            {
                if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    _authService.ClearToken();
                    await Shell.Current.GoToAsync("///SignInPage");
                }
                else
                {
                    await DisplayAlert("Error", "Failed to load profile data", "OK");
                    await Shell.Current.GoToAsync("..");
                }
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to load profile data", "OK");
            await Shell.Current.GoToAsync("..");
        }
    }

    /// <summary>
    /// Tries the absolute ProfilePage route first; if that navigation throws, it falls back to
    /// popping one page.
    /// </summary>
    private async void OnBackButtonClicked(object sender, EventArgs e)
    {
        try
        {
            await Shell.Current.GoToAsync("///ProfilePage");
        }
        catch (Exception ex)
        {
            await Shell.Current.GoToAsync("..");
        }
    }

    /// <summary>
    /// Order matters: validation, then the text update, then the photo; navigation happens only
    /// when UpdateProfile returns true, and a failed upload still navigates after its own alert.
    /// </summary>
    private async void OnSaveChangesClicked(object sender, EventArgs e)
    {
        try
        {
            if (ValidateInput())
            {
                if (await UpdateProfile())
                {
                    // An empty path still enters here; UploadProfileImage then returns true
                    // without uploading and the cache is cleared anyway.
                    if (_selectedImagePath != null)
                    {
                        if (await UploadProfileImage())
                        {
                            // UploadProfileImage already clears this key on success; the clear is
                            // repeated here before the one-second pause and navigation.
                            string token = _authService.GetToken();
                            var tokenHandler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                            var jwtToken = tokenHandler.ReadToken(token) as System.IdentityModel.Tokens.Jwt.JwtSecurityToken;
                            var userId = jwtToken?.Claims.FirstOrDefault(claim => claim.Type == "user_id")?.Value;
                            if (!string.IsNullOrEmpty(userId))
                            {
                                //force cach clear 
                                await _imageCacheService.ClearCacheAsync(userId);
                            }


                            //method to add delay
                            await Task.Delay(1000);
                        }
                    }


                    await Shell.Current.GoToAsync("///ProfilePage");
                }
            }



        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Failed to save changes", "OK");
        }
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {


        // The two-button DisplayAlert returns true for Yes, and only then does the page leave; No
        // keeps the edits.
        if (await DisplayAlert("Cancel Changes", "Are you sure you want to discard your changes?", "Yes", "No"))
        {
            await Shell.Current.GoToAsync("///ProfilePage");
        }

    }

    /// <summary>
    /// Checks the fields in order and stops at the first failure; the alerts are not awaited, so
    /// false returns as soon as the alert is queued.
    /// </summary>
    private bool ValidateInput()
    {
        if (string.IsNullOrWhiteSpace(FirstNameEntry.Text))
        {
            DisplayAlert("Error", "Please enter your first name.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(LastNameEntry.Text))
        {
            DisplayAlert("Error", "Please enter your last name.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(PhoneEntry.Text) || !IsValidPhoneNumber(PhoneEntry.Text))
        {
            DisplayAlert("Error", "Please enter a valid phone number.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(EmailEntry.Text) || !IsValidEmail(EmailEntry.Text))
        {
            DisplayAlert("Error", "Please enter a valid email address.", "OK");
            return false;
        }

        return true;
    }

    internal static bool IsValidEmail(string email)
    {
        try
        {
            var addr = new System.Net.Mail.MailAddress(email);
            return addr.Address == email;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// An optional leading plus, then 10 to 15 digits, spaces or hyphens: "+1 555-123-4567" has 14
    /// characters after the plus and matches, while "12345" fails.
    /// </summary>
    internal static bool IsValidPhoneNumber(string phoneNumber)
    {
        // Basic phone number validation
        return System.Text.RegularExpressions.Regex.IsMatch(phoneNumber, @"^\+?[\d\s-]{10,15}$");
    }

    /// <summary>
    /// Uses the auth service's own ValidateToken rather than this page's method; an invalid token
    /// clears it and routes to sign-in before anything is sent.
    /// </summary>
    private async Task<bool> UpdateProfile()
    {
        try
        {
            if (_authService == null)
            {
                await DisplayAlert("Error", "Authentication service not available", "OK");
                return false;
            }

            if (!_authService.IsAuthenticated)
            {
                await Shell.Current.GoToAsync("///SignInPage");
                return false;
            }

            var validationResult = await _authService.ValidateToken();
            if (!validationResult)
            {
                _authService.ClearToken();
                await Shell.Current.GoToAsync("///SignInPage");
                return false;
            }

            // Anonymous property names serialize exactly as written, giving the same snake_case
            // keys that UserProfileData reads.
            var userData = new
            {
                first_name = FirstNameEntry.Text?.Trim(),
                last_name = LastNameEntry.Text?.Trim(),
                phone = PhoneEntry.Text?.Trim(),
                email = EmailEntry.Text?.Trim()
            };

            var jsonContent = new StringContent(
                System.Text.Json.JsonSerializer.Serialize(userData),
                System.Text.Encoding.UTF8,
                "application/json"
            );

            // Clear existing headers and set new authorization
            string token = _authService.GetToken();
            // Clears every default header on the shared client, not only Authorization, before
            // setting the bearer token again.
            _httpClient.DefaultRequestHeaders.Clear();
            _httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

            var response = await _httpClient.PostAsync($"{ApiBaseUrl}update-profile", jsonContent);

            var responseContent = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                // The success alert is awaited, so the save flow continues only after the user
                // dismisses it.
                await DisplayAlert("Success", "Profile updated successfully!", "OK");
                return true;
            }
            else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
            {
                _authService.ClearToken();
                await Shell.Current.GoToAsync("///SignInPage");
                return false;
            }
            else
            {
                // The body must be a flat object of string values: {"message":"Email taken"} shows
                // Email taken, while a body with any non-string value makes Deserialize throw and
                // keeps this default text.
                var errorMessage = "Failed to update profile";
                try
                {
                    // Try to parse the error message if it's in JSON format
                    var errorData = System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(responseContent);
                    if (errorData != null && errorData.TryGetValue("message", out string value))
                    {
                        errorMessage = value ?? errorMessage;
                    }
                }
                catch
                {
                    // If parsing fails, use the default message
                }

                await DisplayAlert("Error", errorMessage, "OK");
                return false;
            }
        }
        catch (Exception ex)
        {
            // Any exception, including network errors and JSON serialization failures, ends here
            // with a generic alert and false.
            await DisplayAlert("Error", "An unexpected error occurred while updating your profile", "OK");
            return false;
        }
    }

}
