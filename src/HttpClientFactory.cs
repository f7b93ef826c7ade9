/*
 * Hands every caller of CreateClient, whatever the name, one shared HttpClient built once in the
 * static constructor.
 */
using System.Net.Http;
using System.Net.Http.Headers;

namespace minotec;

public class HttpClientFactory : IHttpClientFactory
{
    private static readonly HttpClient _httpClient;

    static HttpClientFactory()
    {
        var handler = new HttpClientHandler();

        _httpClient = new HttpClient(handler);
    }

    public HttpClient CreateClient(string name)
    {
        return _httpClient;
    }
}
