using System.Net.Http.Headers;
using System.Text.Json.Serialization;
using Microsoft.Maui.Storage;
using minotec.Services;
using Microsoft.Maui.Networking;

namespace minotec.Services;

/// <summary>
/// Caches profile images as files named per user id under the app cache folder and falls back to a
/// base64 image fetched from the API when no file exists.
/// </summary>
public class ImageCacheService : IImageCacheService
{
    private readonly string _cacheFolder;
    private readonly IAuthenticationService _authService;
    /// <summary>
    /// One client shared by every instance; each request carries its own bearer header, so loads
    /// running at once do not touch the client's shared headers.
    /// </summary>
    private readonly static HttpClient _httpClient;
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private const string CacheFolder = "ProfileImages";

    // Static constructor to properly initialize HttpClient
    static ImageCacheService()
    {
        var handler = new HttpClientHandler();

        _httpClient = new HttpClient(handler);
    }

    /// <summary>
    /// The factory argument is accepted but not used; images are fetched through the static client.
    /// </summary>
    public ImageCacheService(IHttpClientFactory httpClientFactory, IAuthenticationService authService)
    {
        _authService = authService ?? throw new ArgumentNullException(nameof(authService));
        _cacheFolder = Path.Combine(FileSystem.CacheDirectory, CacheFolder);

        // Ensure cache directory exists
        if (!Directory.Exists(_cacheFolder))
        {
            Directory.CreateDirectory(_cacheFolder);
        }
    }

    /// <summary>
    /// Returns null when there is no token, on a non-success status, on an empty image field or on
    /// any exception, so callers must treat null as "no image" and not as an error they can
    /// inspect.
    /// </summary>
    public async Task<ImageSource?> GetImageAsync(string userId, bool forceRefresh = false)
    {
        try
        {
            // First check local cache unless force refresh is requested
            var cachedPath = GetCachedImagePath(userId);
            // With forceRefresh the cached file is ignored and overwritten on success, but it is
            // left in place if the fetch fails.
            if (!forceRefresh && File.Exists(cachedPath))
            {
                var bytes = await File.ReadAllBytesAsync(cachedPath);
                // The bytes are read once and each call of the factory wraps them in a new stream,
                // so the source can be loaded more than once.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }

            // Get the auth token using the existing auth service method
            var authToken = _authService.GetToken();
            if (string.IsNullOrEmpty(authToken))
            {
                return null;
            }

            // Request the image from backend
            var url = $"{ApiBaseUrl}profile-image/{userId}";
            // Relative to the base URL, e.g. user "42" gives ".../api/profile-image/42".
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            // Configure headers for authentication
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
            var response = await _httpClient.SendAsync(request);

            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            var content = await response.Content.ReadAsStringAsync();
            // The body is JSON with the image as base64 under "image", not raw image bytes.
            var imageResponse = System.Text.Json.JsonSerializer.Deserialize<ImageResponse>(content);

            if (imageResponse == null || string.IsNullOrEmpty(imageResponse.Image))
            {
                return null;
            }

            // Convert base64 to bytes
            var imageBytes = Convert.FromBase64String(imageResponse.Image);

            // Cache the image
            try
            {
                var directory = Path.GetDirectoryName(cachedPath);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory!);
                }
                // The file keeps the ".jpg" name whatever the MIME type of the data.
                await File.WriteAllBytesAsync(cachedPath, imageBytes);
            }
            catch (Exception cacheEx)
            {
                // Continue even if caching fails
            }

            // A failed cache write does not stop the fetched image from being returned.
            return ImageSource.FromStream(() => new MemoryStream(imageBytes));
        }
        catch (Exception ex)
        {
            return null;
        }
    }

    /// <summary>
    /// Unlike GetImageAsync this rethrows, so a bad base64 string or a write failure reaches the
    /// caller. The MIME type is not used.
    /// </summary>
    public async Task CacheImageAsync(string userId, string base64Image, string mimeType)
    {
        try
        {
            var imageBytes = Convert.FromBase64String(base64Image);
            var cacheFile = GetCachedImagePath(userId);
            
            // Ensure directory exists
            Directory.CreateDirectory(Path.GetDirectoryName(cacheFile)!);
            
            // Delete existing cache file if it exists
            if (File.Exists(cacheFile))
            {
                // Deleting first means a failed write leaves no cached file instead of the old
                // one.
                File.Delete(cacheFile);
            }

            // Write new image to cache
            await File.WriteAllBytesAsync(cacheFile, imageBytes);
        }
        catch (Exception ex)
        {
            throw;
        }
    }

    public async Task ClearCacheAsync(string userId)
    {
        // Builds the same path as GetCachedImagePath, but recreates the folder if it is missing.
        var cacheFile = GetCacheFilePath(userId);
        if (File.Exists(cacheFile))
        {
            try
            {
                File.Delete(cacheFile);
            }
            catch (Exception ex)
            {
                // Continue even if deletion fails
            }
        }
    }

    private string GetCacheFilePath(string userId)
    {
        var cacheDir = Path.Combine(FileSystem.CacheDirectory, CacheFolder);
        // Ensure cache directory exists
        if (!Directory.Exists(cacheDir))
        {
            Directory.CreateDirectory(cacheDir);
        }
        return Path.Combine(cacheDir, $"profile_{userId}.jpg");
    }

    private string GetCacheKey(string userId)
    {
        // Add a timestamp-based version to prevent stale cache
        return $"profile_{userId}.jpg?t={DateTime.Now.Ticks}";
    }

    public string GetCachedImagePath(string userId)
    {
        return Path.Combine(_cacheFolder, $"profile_{userId}.jpg");
    }

    private class ImageResponse
    {
        [JsonPropertyName("image")]
        public string Image { get; set; } = null!;

        [JsonPropertyName("mime_type")]
        public string MimeType { get; set; } = null!;

        [JsonPropertyName("updated_at")]
        public string UpdatedAt { get; set; } = null!;
    }
}
