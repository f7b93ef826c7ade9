using System.Net.Http.Json;
using minotec.Models;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace minotec.Services;

/// <summary>
/// Service for managing agency requests and saved agencies
/// </summary>
public class AgencyRequestService : IAgencyRequestService
{
    private readonly HttpClient _httpClient;
    private readonly IAuthenticationService _authService;
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"].TrimEnd('/');
    private readonly JsonSerializerOptions _jsonOptions;

    public AgencyRequestService(
        IHttpClientFactory httpClientFactory,
        IAuthenticationService authService)
    {
        // Uses the named "API" client from the factory; the base address comes from ApiBaseUrl on
        // each call, not from the client.
        _httpClient = httpClientFactory.CreateClient("API");
        _authService = authService;
        _jsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            NumberHandling = JsonNumberHandling.AllowReadingFromString
        };
    }

    /// <summary>
    /// Sets the authorization header with the current authentication token
    /// </summary>
    private void SetAuthorizationHeader()
    {
        // Sets only the Authorization header on a client that may be shared; an empty token still
        // sends a Bearer header.
        var token = _authService.GetToken();
        _httpClient.DefaultRequestHeaders.Authorization = 
            new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
    }

    /// <summary>
    /// Gets the user's saved agencies
    /// </summary>
    /// <returns>List of saved agencies</returns>
    public async Task<List<SavedAgency>> GetSavedAgencies()
    {
        try
        {
            SetAuthorizationHeader();
            var response = await _httpClient.GetAsync($"{ApiBaseUrl}/saved-agencies");
            response.EnsureSuccessStatusCode();
            // Throws HttpRequestException on a non-success status; a JSON null body returns null,
            // not an empty list.
            return await response.Content.ReadFromJsonAsync<List<SavedAgency>>();
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Gets the user's pending requests from the API
    /// </summary>
    public async Task<List<AgencyRequest>> GetPendingRequests()
    {   
        try 
        {   
            var token = _authService.GetToken();
            _httpClient.DefaultRequestHeaders.Authorization = 
                new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
                
            var url = $"{ApiBaseUrl}/pending-agency-requests";
            
            var response = await _httpClient.GetAsync(url);
            var responseContent = await response.Content.ReadAsStringAsync();
            
            // Like the other calls, a non-success status throws, so callers can tell failure from
            // no requests.
            if (response.IsSuccessStatusCode)
            {
                try 
                {
                    // Case-insensitive names and numbers sent as strings are accepted when reading
                    // requests.
                    var requests = JsonSerializer.Deserialize<List<AgencyRequest>>(responseContent, _jsonOptions);
                    
                    return requests ?? new List<AgencyRequest>();
                }
                catch (JsonException)
                {
                    throw;
                }
            }
            response.EnsureSuccessStatusCode();
            return new List<AgencyRequest>();
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Adds an agency to pending requests
    /// </summary>
    /// <param name="agencyId">The ID of the agency to add</param>
    public async Task AddPendingRequest(string agencyId)
    {
        try
        {
            SetAuthorizationHeader();
            var response = await _httpClient.PostAsJsonAsync(
                $"{ApiBaseUrl}/agency-requests", 
                new { providerId = agencyId });
            response.EnsureSuccessStatusCode();
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Removes a pending request by agency ID
    /// </summary>
    public async Task RemovePendingRequest(string agencyId)
    {
        try
        {
            SetAuthorizationHeader();
            var response = await _httpClient.DeleteAsync(
                $"{ApiBaseUrl}/agency-requests/{agencyId}");
            
            response.EnsureSuccessStatusCode();
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Removes a saved agency by agency ID
    /// </summary>
    public async Task RemoveSavedAgency(string agencyId)
    {
        try
        {
            SetAuthorizationHeader();
            var url = $"{ApiBaseUrl}/saved-agencies/{agencyId}";
            
            var response = await _httpClient.DeleteAsync(url);
            var responseContent = await response.Content.ReadAsStringAsync();
            
            if (!response.IsSuccessStatusCode)
            {
                // Failure messages include the response body to help diagnose server errors.
                throw new Exception($"Failed to remove saved agency. Status: {response.StatusCode}, Content: {responseContent}");
            }
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    /// <summary>
    /// Submits pending requests to agencies
    /// </summary>
    /// <param name="agencyIds">IDs of agencies to submit requests to</param>
    public async Task SubmitPendingRequests(List<string> agencyIds)
    {
        try
        {
            SetAuthorizationHeader();
            // Serialized as {"agencyIds": [...]}; an empty list is still posted.
            var response = await _httpClient.PostAsJsonAsync(
                $"{ApiBaseUrl}/agency-requests/submit",
                new { agencyIds });

            response.EnsureSuccessStatusCode();
        }
        catch (Exception)
        {
            throw;
        }
    }
}
