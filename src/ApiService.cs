using System.Net.Http.Json;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Maui.Storage;

namespace minotec;

public class ApiService : IApiService
{
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Relative paths like "test-db" resolve against this base only because it ends with a slash.
    /// </summary>
    private readonly string _baseUrl = "https://api.example/api/";

    public ApiService(IHttpClientFactory httpClientFactory)
    {
        _httpClient = httpClientFactory.CreateClient("API");
        // BaseAddress is set on the shared client, so it applies to any other user of the factory
        // too.
        _httpClient.BaseAddress = new Uri(_baseUrl);
    }

    // Add test connection method
    public async Task<bool> ValidateApiConnection()
    {
        // Any network or transport exception counts as a failed connection rather than
        // propagating.
        try
        {
            var response = await _httpClient.GetAsync($"test-db");
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }
}
