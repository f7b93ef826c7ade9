/*
 * Tests the image cache service through the shared phone. Bytes are stored as base64 through the
 * service, then read back by unwrapping the returned stream image source into a byte array and
 * comparing it with the expected bytes. One test covers storing, repeated reads, clearing and
 * malformed input. The other uploads an image over HTTP, then checks that a forced refresh
 * replaces the cached bytes and that a refresh with no server image returns null but keeps the
 * file.
 */
using System.Net.Http.Headers;
using minotec.Services;
using Xunit;

namespace minotec.Tests;

/// <summary>
/// Joining the "phone" collection shares one PhoneFixture with the other classes in it, and xUnit
/// runs the tests of one collection one after another.
/// </summary>
[Collection("phone")]
public class ImageCacheServiceTests
{
    private readonly PhoneFixture _app;
    private readonly IImageCacheService _images;

    public ImageCacheServiceTests(PhoneFixture app)
    {
        _app = app;
        _images = app.Service<IImageCacheService>();
    }

    /// <summary>
    /// Returns null when the service gives no image. Otherwise it casts to StreamImageSource, opens
    /// its stream synchronously and copies it into memory; any other source type would throw
    /// InvalidCastException here.
    /// </summary>
    private byte[] Bytes(string userId, bool forceRefresh = false)
    {
        var source = _app.Phone.Await(() => _images.GetImageAsync(userId, forceRefresh));
        if (source == null)
        {
            return null;
        }
        using var stream = new MemoryStream();
        ((StreamImageSource)source).Stream(CancellationToken.None).Result.CopyTo(stream);
        return stream.ToArray();
    }

    /// <summary>
    /// CacheImageAsync takes base64, so the params bytes are encoded first; for example, 1, 2, 3
    /// become "AQID".
    /// </summary>
    private void Cache(string userId, params byte[] bytes) =>
        _app.Phone.Await(() => _images.CacheImageAsync(userId, Convert.ToBase64String(bytes), "image/png"));

    [Fact]
    public void CachedImagesAreServedWithoutTheServerUntilCleared()
    {
        _app.Reset();
        Cache("9", 1, 2, 3);
        Assert.Equal(new byte[] { 1, 2, 3 }, Bytes("9"));
        // A second read returns the same bytes, so reading does not consume the cached entry.
        Assert.Equal(new byte[] { 1, 2, 3 }, Bytes("9"));

        _app.Phone.Await(() => _images.ClearCacheAsync("9"));
        Assert.Null(Bytes("9"));
        // Malformed base64 must surface as FormatException through Await rather than be stored.
        Assert.Throws<FormatException>(() => _app.Phone.Await(() => _images.CacheImageAsync("9", "not base64!", "image/png")));
    }

    [Fact]
    public void RefreshFetchesTheServerImageAndCachesIt()
    {
        _app.Reset();
        _app.SignIn("client2@example.com");
        // The token is read on the phone so the direct HTTP upload below authenticates as the
        // signed-in user.
        var token = _app.Phone.Run(() => _app.Service<IAuthenticationService>().GetToken());
        using (var http = new HttpClient())
        using (var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 7, 8, 9 }), "image", "me.png" } })
        {
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            // EnsureSuccessStatusCode throws on a non-success status, so a failed upload stops the
            // test before any cache assertion.
            http.PostAsync(MauiProgram.Configuration["ApiBaseUrl"] + "profile-image", form).Result.EnsureSuccessStatusCode();
        }

        Cache("2", 1);
        // Without forceRefresh, the stale cached byte is served instead of the server's image.
        Assert.Equal(new byte[] { 1 }, Bytes("2"));
        Assert.Equal(new byte[] { 7, 8, 9 }, Bytes("2", forceRefresh: true));
        // The refresh also rewrites the cache file at the path the service reports.
        Assert.Equal(new byte[] { 7, 8, 9 }, File.ReadAllBytes(_images.GetCachedImagePath("2")));

        // No image on the server (the supervisor never uploads one): null, and the cached file stays.
        Cache("4", 5);
        Assert.Null(Bytes("4", forceRefresh: true));
        Assert.Equal(new byte[] { 5 }, Bytes("4"));
    }
}
