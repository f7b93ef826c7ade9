using System.Net.Http;
using System.Threading.Tasks;

namespace minotec
{
    public interface IApiService
    {
        Task<bool> ValidateApiConnection();
    }

    /// <summary>
    /// Local interface that shares its name with the framework factory, so namespace imports decide
    /// which one is used.
    /// </summary>
    public interface IHttpClientFactory
    {
        HttpClient CreateClient(string name);
    }
}
