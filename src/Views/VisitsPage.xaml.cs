/*
 * Shows the signed-in user's tap visits: when the page appears it checks authentication, reads a
 * numeric user id from the bearer token, fetches the profile email and the visit list from the
 * API, and fills a header label and a bound collection. A missing login or an unreadable id sends
 * the user to the gateway route instead. Each loader builds its own HttpClient with the bearer
 * header, and all UI changes go through the dispatcher or main thread. Failures are written to
 * debug output, and the page stays as it was.
 */
using minotec.Services;
using minotec.Controls;
using minotec.Models;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.IdentityModel.Tokens.Jwt;

namespace minotec.Views;

public partial class VisitsPage : ContentPage
{
    /// <summary>
    /// Read once from configuration. Request URLs are built by plain concatenation, so this value
    /// must end with a slash for paths such as "user-taps/5" to join correctly.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private readonly IAuthenticationService _authService;
    private ObservableCollection<VisitPair> _visits;
    /// <summary>
    /// Raises a change notice only when a different collection instance is assigned. The
    /// constructor binds VisitsCollection.ItemsSource to the field directly, so a collection set
    /// through this property is not shown unless ItemsSource is reassigned.
    /// </summary>
    public ObservableCollection<VisitPair> Visits 
    { 
        get => _visits;
        set
        {
            if (_visits != value)
            {
                _visits = value;
                OnPropertyChanged(nameof(Visits));
            }
        }
    }
    /// <summary>
    /// Starts with the same placeholder the label shows, and is replaced by the profile email once
    /// that loads.
    /// </summary>
    private string _userEmail = "Loading...";
    private int? _userId;
    /// <summary>
    /// True only while a redirect triggered here is being awaited, so an OnAppearing call during
    /// that navigation returns at once. The finally block clears it.
    /// </summary>
    private bool _isNavigating;
    /// <summary>
    /// Makes the ItemsSource reset below happen on the first successful load only.
    /// </summary>
    private bool _isFirstLoad = true;

    public VisitsPage()
    {
        InitializeComponent();
        _authService = ServiceLocator.AuthService;
        _visits = new ObservableCollection<VisitPair>();
        BindingContext = this;
        VisitsCollection.ItemsSource = _visits;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        
        // This early return comes before the try block, so the finally block does not clear the
        // flag on this path.
        if (_isNavigating) return;

        try
        {
            if (!_authService.IsAuthenticated)
            {
                _isNavigating = true;
                await Shell.Current.GoToAsync("//TapsGatewayPage");
                return;
            }

            // Initialize label with default text
            await Dispatcher.DispatchAsync(() => 
            {
                UserEmailLabel.Text = "Loading...";
            });

            // Get user ID from token
            _userId = GetUserIdFromToken();
            // GetUserIdFromToken returns 0 for every failure (no token, parse error, missing or
            // non-numeric claim), so 0 means no usable id.
            if (_userId == 0)
            {
                _isNavigating = true;
                await Shell.Current.GoToAsync("//TapsGatewayPage");
                return;
            }

            // Runs in sequence. LoadVisits builds its URL from _userId, so it must follow the
            // assignment above.
            await LoadUserEmail();
            await LoadVisits();
            
            if (_isFirstLoad)
            {
                _isFirstLoad = false;
                // Force collection refresh
                await Dispatcher.DispatchAsync(() => 
                {
                    VisitsCollection.ItemsSource = null;
                    VisitsCollection.ItemsSource = _visits;
                });
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, so the page keeps whatever label text and list it already
            // had.
            System.Diagnostics.Debug.WriteLine($"Error in OnAppearing: {ex.Message}");
        }
        finally
        {
            _isNavigating = false;
        }
    }

    /// <summary>
    /// Parses the stored JWT locally, with no network call, and reads the "user_id" claim. For
    /// example, a claim value "42" returns 42, while "abc" or a token that cannot be parsed returns
    /// 0.
    /// </summary>
    private int GetUserIdFromToken()
    {
        try
        {
            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token)) return 0;

            var handler = new JwtSecurityTokenHandler();
            var jwtToken = handler.ReadJwtToken(token);
            var userIdClaim = jwtToken.Claims.FirstOrDefault(c => c.Type == "user_id");
            
            if (userIdClaim != null && int.TryParse(userIdClaim.Value, out int userId))
            {
                return userId;
            }
            return 0;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error getting user ID from token: {ex.Message}");
            return 0;
        }
    }

    /// <summary>
    /// Replaces the list contents only after a successful response with a non-null Visits array. An
    /// error status, an empty token or an exception leaves the current list untouched.
    /// </summary>
    private async Task LoadVisits()
    {
        try
        {
            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token)) return;

            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            
            var response = await httpClient.GetAsync($"{ApiBaseUrl}user-taps/{_userId}");

            if (response.IsSuccessStatusCode)
            {
                var jsonString = await response.Content.ReadAsStringAsync();
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var visitsResponse = JsonSerializer.Deserialize<VisitsResponse>(jsonString, options);

                if (visitsResponse?.Visits != null)
                {
                    // Each visit is a single row that holds both the in and out times, and both
                    // times come with the same Date, so an EndTime earlier than the Time falls on
                    // the next day. DateTime.Parse follows the current culture and throws on
                    // malformed text, and one bad row drops the whole list.
                    var visitPairs = visitsResponse.Visits.Select(v => new VisitPair 
                    { 
                        EmployeeId = v.EmployeeId,
                        EmployeeFirstName = v.EmployeeFirstName,
                        EmployeeLastName = v.EmployeeLastName,
                        EmployeePhone = v.EmployeePhone,
                        TapInTime = DateTime.Parse($"{v.Date} {v.Time}"),
                        TapOutTime = DateTime.Parse($"{v.Date} {v.EndTime}"),
                        OrgId = v.OrgId,
                        IsValidTag = v.IsValidTag,
                        TagId = v.TagId
                    })
                    .OrderByDescending(v => v.TapInTime)
                    .ToList();
                    // This runs after sorting, and it changes only TapOutTime, so the newest-first
                    // order by TapInTime still holds. Example: in at 23:30 and out at 01:15 on the
                    // same Date gives an out time earlier than the in time, so the out time
                    // becomes 01:15 on the next day.
                    foreach (var visit in visitPairs.Where(v => v.TapOutTime < v.TapInTime))
                    {
                        visit.TapOutTime = visit.TapOutTime.AddDays(1);
                    }

                    // Update collection on UI thread
                    await MainThread.InvokeOnMainThreadAsync(() => 
                    {
                        // Clearing and refilling keeps the same collection instance that
                        // ItemsSource is bound to, so the view updates through collection change
                        // events.
                        _visits.Clear();
                        foreach (var visit in visitPairs)
                        {
                            _visits.Add(visit);
                        }
                    });
                }
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error loading visits: {ex.Message}");
        }
    }

    /// <summary>
    /// Sets the header to "All Taps for &lt;email&gt;" on success. A missing token, a null body, an
    /// error status or an exception each give a different error text, and the error body is logged.
    /// </summary>
    private async Task LoadUserEmail()
    {
        try
        {
            var token = _authService.GetToken();
            if (string.IsNullOrEmpty(token))
            {
                await UpdateLabelText("Error: Not authenticated");
                return;
            }

            using var httpClient = new HttpClient();
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            
            var response = await httpClient.GetAsync($"{ApiBaseUrl}user-profile");

            if (response.IsSuccessStatusCode)
            {
                var jsonString = await response.Content.ReadAsStringAsync();
                System.Diagnostics.Debug.WriteLine($"Profile API response: {jsonString}");
                
                var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
                var profileResponse = JsonSerializer.Deserialize<UserProfileResponse>(jsonString, options);

                if (profileResponse != null)
                {
                    _userEmail = profileResponse.Email;
                    System.Diagnostics.Debug.WriteLine($"Set email to: {_userEmail}");
                    await UpdateLabelText($"All Taps for {_userEmail}");
                }
                else
                {
                    await UpdateLabelText("Error: Could not load user data");
                }
            }
            else
            {
                var errorContent = await response.Content.ReadAsStringAsync();
                System.Diagnostics.Debug.WriteLine($"Profile API error: {errorContent}");
                await UpdateLabelText("Error loading user profile");
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"Error loading user profile: {ex.Message}");
            await UpdateLabelText("Error: Could not load user data");
        }
    }

    /// <summary>
    /// Awaiting this always leaves the label updated. The dispatcher is used only when the caller
    /// is off the UI thread, and otherwise the label is set directly.
    /// </summary>
    private async Task UpdateLabelText(string text)
    {
        // On Android, we need to update the label on the main thread
        if (Dispatcher.IsDispatchRequired)
        {
            await Dispatcher.DispatchAsync(() =>
            {
                UserEmailLabel.Text = text;
                // Force redraw
                UserEmailLabel.BackgroundColor = Colors.Transparent;
            });
        }
        else
        {
            UserEmailLabel.Text = text;
            // Force redraw
            UserEmailLabel.BackgroundColor = Colors.Transparent;
        }
    }

    /// <summary>
    /// The "//" prefix makes each of these an absolute Shell route, which replaces the current
    /// navigation stack rather than pushing a page onto it.
    /// </summary>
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
        await Shell.Current.GoToAsync("//ProfilePage");
    }

    private async void OnVisitsClicked(object sender, EventArgs e)
    {
        // Already on visits page
        await Task.CompletedTask;
    }

    private async void OnQuestionClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//QuestionPage");
    }
} 
