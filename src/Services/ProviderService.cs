using System.Net.Http.Json;
using minotec.Services;
using minotec.Models;
using Microsoft.Maui.Storage;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace minotec.Services;

/// <summary>
/// Keeps the chosen provider in memory and its id and category in secure storage so the choice
/// survives restarts.
/// </summary>
public class ProviderService : IProviderService
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IAuthenticationService _authService;
    private readonly string _apiBaseUrl;
    private Provider? _currentProvider;

    public event EventHandler<Provider?> OnProviderChanged;

    public ProviderService(IHttpClientFactory httpClientFactory, IAuthenticationService authService)
    {
        _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
        _authService = authService ?? throw new ArgumentNullException(nameof(authService));
        _apiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"].TrimEnd('/');
    }

    /// <summary>
    /// Checks the memory copy, then the stored id and category, then asks the server. A stored id
    /// the server answers with an error status is cleared in favour of the current provider. It
    /// returns null when unauthenticated or on any other failure.
    /// </summary>
    public async Task<Provider?> GetCurrentProviderAsync()
    {
        try
        {
            if (!_authService.IsAuthenticated)
                return null;

            // A cached provider is returned even if the user has changed, until
            // ClearCurrentProviderAsync is called.
            if (_currentProvider != null)
                return _currentProvider;

            // Try to get stored provider ID and category
            var storedProviderId = await SecureStorage.GetAsync("CurrentProviderId");
            var storedCategory = await SecureStorage.GetAsync("CurrentProviderCategory");

            // Both values are needed because the lookup endpoint requires the category.
            if (!string.IsNullOrEmpty(storedProviderId) && !string.IsNullOrEmpty(storedCategory))
            {
                try
                {
                    // Try to fetch provider by ID and category
                    _currentProvider = await GetProviderByIdAsync(storedProviderId, storedCategory);
                    return _currentProvider;
                }
                catch (HttpRequestException ex) when (ex.StatusCode.HasValue)
                {
                    // The server no longer knows the stored id: forget it and ask for the
                    // current provider below.
                    await ClearCurrentProviderAsync();
                }
            }

            // If no stored provider, try to determine from user's role/context
            // The factory hands every caller the same client, so it is not disposed here.
            var client = _httpClientFactory.CreateClient("API");
            {
                var token = _authService.GetToken();
                if (string.IsNullOrEmpty(token))
                    return null;

                client.DefaultRequestHeaders.Authorization = 
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);

                var response = await client.GetAsync($"{_apiBaseUrl}/providers/current");

                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }

                _currentProvider = await response.Content.ReadFromJsonAsync<Provider>();
                
                // Store the provider ID and category for future use
                if (_currentProvider != null)
                {
                    // Storing these means the next cold start takes the by-id path instead of
                    // calling "current".
                    await SecureStorage.SetAsync("CurrentProviderId", _currentProvider.Id);
                    await SecureStorage.SetAsync("CurrentProviderCategory", _currentProvider.Category);
                }
                
                return _currentProvider;
            }
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// A null provider clears the memory copy only. The stored id and category stay and are used on
    /// the next cold start.
    /// </summary>
    public async Task<bool> SetCurrentProviderAsync(Provider provider)
    {
        try
        {
            _currentProvider = provider;
            
            // Store provider details for future use
            if (provider != null)
            {
                await SecureStorage.SetAsync("CurrentProviderId", provider.Id);
                await SecureStorage.SetAsync("CurrentProviderCategory", provider.Category);
            }
            
            // Raised only after storage succeeds; if a storage call throws, the method returns
            // false without raising the event.
            OnProviderChanged?.Invoke(this, provider);
            return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    public async Task<Provider?> GetProviderByIdAsync(string providerId, string category)
    {
        try
        {
            var client = _httpClientFactory.CreateClient("API");
            var token = _authService.GetToken();
            if (!string.IsNullOrEmpty(token))
            {
                client.DefaultRequestHeaders.Authorization = 
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", token);
            }

            // The id and category are inserted into the URL without escaping.
            var response = await client.GetAsync($"{_apiBaseUrl}/provider/{providerId}?category={category}");
            response.EnsureSuccessStatusCode();
            
            return await response.Content.ReadFromJsonAsync<Provider>();
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    public async Task ClearCurrentProviderAsync()
    {
        try
        {
            _currentProvider = null;
            // Remove is synchronous, so it runs on the thread pool.
            await Task.Run(() => SecureStorage.Default.Remove("CurrentProviderId"));
            await Task.Run(() => SecureStorage.Default.Remove("CurrentProviderCategory"));
            OnProviderChanged?.Invoke(this, null);
        }
        catch (Exception ex)
        {
            throw;
        }
    }
}
