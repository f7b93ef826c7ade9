/*
 * Contract for getting an HttpClient by a string name.
 */
using System.Net.Http;

namespace minotec
{
    public interface IHttpClientFactory
    {
        HttpClient CreateClient(string name);
    }
}
