/*
 * Records taps with the backend and keeps an observable, newest-first tap history for the UI.
 * RecordTap posts one tap, builds a local TapEvent from its arguments and the server's tap type,
 * and inserts it at the top of TapHistory. LoadTapHistory replaces the whole history with one
 * tag's taps from the server. Each call sets the bearer header on the shared client just before
 * sending, and every change to the collection is posted to the main thread, so off the main thread
 * it may land after the awaited call returns.
 */
using System.Collections.ObjectModel;
using System.Net.Http.Json;
using minotec.Models;

namespace minotec.Services;

public class TapService : ITapSimulatorService
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Changed only inside main-thread callbacks, so anything bound to TapHistory sees changes on
    /// the UI thread.
    /// </summary>
    private readonly ObservableCollection<TapEvent> _tapHistory;
    private readonly IAuthenticationService _authService;
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"].TrimEnd('/');

    /// <summary>
    /// Always the same instance, never replaced, so bindings made once stay valid after loads and
    /// clears.
    /// </summary>
    public ObservableCollection<TapEvent> TapHistory => _tapHistory;
    public event EventHandler<TapEvent>? OnTapReceived;

    public TapService(IHttpClientFactory httpClientFactory, IAuthenticationService authService)
    {
        // The client lives as long as the service, and the bearer header is replaced on each call
        // with whatever token is current. Every call uses an absolute URL: the factory's client is
        // shared, and its BaseAddress cannot change once any caller has sent a request.
        _httpClient = httpClientFactory.CreateClient("API");
        _authService = authService;
        _tapHistory = new ObservableCollection<TapEvent>();
    }

    public async Task<TapResponse> RecordTap(string clientId, string clientFirstName, string clientLastName, string clientPhone, string providerId, string providerName, string location, string notes, string tapType)
{
    try
    {
        // Ensure we have the latest token
        var token = _authService.GetToken();
        // With no token, the Authorization header already on the shared client stays in place and
        // is sent as is.
        if (!string.IsNullOrEmpty(token))
        {
            _httpClient.DefaultRequestHeaders.Authorization = 
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
        }

        // Prepare the request payload
        var payload = new
        {
            clientId = clientId,
            clientFirstName = clientFirstName,
            clientLastName = clientLastName,
            clientPhone = clientPhone,
            providerId = providerId,
            providerName = providerName,
            location = location,
            notes = notes,
            tapType = tapType
        };

        // Send the POST request
        var response = await _httpClient.PostAsJsonAsync($"{ApiBaseUrl}/taps", payload);

        // A non-success status throws HttpRequestException here, before any history change, so a
        // failed tap never appears in TapHistory.
        response.EnsureSuccessStatusCode();

        var tapResponse = await response.Content.ReadFromJsonAsync<TapResponse>();
        if (tapResponse == null)
        {
            // An empty or null body counts as failure even after a success status.
            throw new Exception("Failed to deserialize tap response");
        }

        // TagId and ClientId both take clientId; Timestamp is the device's local time, not a
        // server value; TapType prefers the server's value and falls back to the requested one.
        var tapEvent = new TapEvent
        {
            TagId = clientId,
            ProviderId = providerId,
            ProviderName = providerName,
            Location = location,
            Notes = notes,
            Timestamp = DateTime.Now,
            TapType = tapResponse.TapType ?? tapType,
            ClientId = clientId,
            ClientFirstName = clientFirstName,
            ClientLastName = clientLastName,
            ClientPhone = clientPhone
        };

        // Update UI on main thread
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // Inserting at index 0 keeps the newest tap first, matching the descending order
            // LoadTapHistory builds.
            _tapHistory.Insert(0, tapEvent);
            OnTapReceived?.Invoke(this, tapEvent);
        });

        return tapResponse;
    }
    catch (Exception ex)
    {
        // Rethrown unchanged, so HTTP and deserialization errors reach the caller.
        throw;
    }
}

    public async Task LoadTapHistory(string tagId)
    {
        try
        {
            var token = _authService.GetToken();
            if (!string.IsNullOrEmpty(token))
            {
                _httpClient.DefaultRequestHeaders.Authorization = 
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            }

            var response = await _httpClient.GetAsync($"{ApiBaseUrl}/taps/{tagId}");
            response.EnsureSuccessStatusCode();

            // A null body or missing Taps list skips the update and leaves the current history
            // untouched rather than empty.
            var result = await response.Content.ReadFromJsonAsync<TapsResponse>();

            if (result?.Taps != null)
            {
                // Ensure UI updates happen on the main thread
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // Clearing and refilling run in one main-thread callback, so no other
                    // main-thread work runs between them.
                    _tapHistory.Clear();
                    // Descending by Timestamp puts the newest tap first.
                    foreach (var tap in result.Taps.OrderByDescending(t => t.Timestamp))
                    {
                        _tapHistory.Add(tap);
                    }
                });
            }
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    public void ClearHistory()
    {
        try
        {
            // Ensure UI updates happen on the main thread
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Posted rather than done directly, so when called off the main thread the list
                // may still hold entries after ClearHistory returns.
                _tapHistory.Clear();
            });
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    // Helper method for simulating tap events
    public async Task SimulateTap(string providerId, string providerName, string location, string tagId)
    {
        try
        {
            // Client details are fixed values; only provider and location come from the caller,
            // notes carry the local time in short general format, and the type is "tap_in".
            await RecordTap("108934", "John", "Doe", "555-0123", providerId, providerName, location,
                $"Simulated tap at {DateTime.Now:g}", "tap_in");
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    // Helper method to ensure we have a valid authentication token
    private async Task EnsureAuthenticationToken()
    {
        // Throws when signed out or without a token instead of sending with whatever header was
        // set before.
        if (!_authService.IsAuthenticated)
        {
            throw new UnauthorizedAccessException("User is not authenticated");
        }

        var token = _authService.GetToken();
        if (string.IsNullOrEmpty(token))
        {
            throw new UnauthorizedAccessException("Authentication token is missing");
        }

        _httpClient.DefaultRequestHeaders.Authorization =
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
    }

    // Helper method to validate response
    private void ValidateResponse(HttpResponseMessage response)
    {
        if (!response.IsSuccessStatusCode)
        {
            // The message carries the status code's enum name, for example "API request failed
            // with status code: NotFound".
            throw new HttpRequestException($"API request failed with status code: {response.StatusCode}");
        }
    }
}
