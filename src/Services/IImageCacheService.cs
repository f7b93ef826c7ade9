/*
 * Contract for a per-user image cache: an image is stored from base64 data and its MIME type, then
 * read back as an ImageSource or a file path, or cleared for that user.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using minotec.Models;
using System.Net.Http;

namespace minotec.Services
{
    public interface IImageCacheService
    {
        Task<Microsoft.Maui.Controls.ImageSource> GetImageAsync(string userId, bool forceRefresh = false);
        Task CacheImageAsync(string userId, string base64Image, string mimeType);
        Task ClearCacheAsync(string userId);
        string GetCachedImagePath(string userId);
    }
}
