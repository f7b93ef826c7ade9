/*
 * Contract for the current Provider: get, set or clear it, or look one up by id and category;
 * OnProviderChanged carries the affected Provider.
 */
using System;
using System.Threading.Tasks;
using minotec.Models;

namespace minotec.Services
{
    public interface IProviderService
    {
        Task<Provider> GetCurrentProviderAsync();
        Task<bool> SetCurrentProviderAsync(Provider provider);
        Task<Provider> GetProviderByIdAsync(string providerId, string category);
        Task ClearCurrentProviderAsync();
        event EventHandler<Provider> OnProviderChanged;
    }
}
