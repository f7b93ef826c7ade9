using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Storage;

namespace minotec;

public class ApiService : IApiService
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Paths like "test-db" are appended to this base, which ends with a slash.
    /// </summary>
    private readonly string _baseUrl = MauiProgram.Configuration["ApiBaseUrl"];

    public ApiService(IHttpClientFactory httpClientFactory)
    {
        // The factory's client is shared, and its BaseAddress cannot change once any caller has
        // sent a request, so the URL is absolute.
        _httpClient = httpClientFactory.CreateClient("API");
    }

    public async Task<bool> ValidateApiConnection()
    {
        // Any network or transport exception counts as a failed connection rather than
        // propagating.
        try
        {
            var response = await _httpClient.GetAsync($"{_baseUrl}test-db");
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }
}
