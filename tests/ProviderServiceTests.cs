/*
 * Tests ProviderService instances built on the phone with their own HttpClient factory. It covers
 * the current-provider lookup, its persistence in SecureStorage under "CurrentProviderId", the
 * change event and unknown ids. A freshly built service stands for a restart, because only the
 * stored id carries over. SignedIn clears any stored choice before signing in, so each test starts
 * without one.
 */
using minotec.Models;
using minotec.Services;
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class ProviderServiceTests
{
    private readonly PhoneFixture _app;

    public ProviderServiceTests(PhoneFixture app)
    {
        _app = app;
    }

    /// <summary>
    /// The app's factory hands out one shared client, which ProviderService disposes after each
    /// call; these services get clients of their own so the other tests keep the shared one.
    /// </summary>
    private sealed class OwnClients : IHttpClientFactory
    {
        /// <summary>
        /// A new client per call means the service can dispose it without touching anyone else's.
        /// </summary>
        public HttpClient CreateClient(string name) => new();
    }

    private ProviderService NewService() =>
        _app.Phone.Run(() => new ProviderService(new OwnClients(), _app.Service<IAuthenticationService>()));

    private ProviderService SignedIn(string email)
    {
        _app.Reset();
        var service = NewService();
        // Clearing happens before the sign-in, so no choice stored by an earlier test survives.
        _app.Phone.Await(() => service.ClearCurrentProviderAsync());
        _app.SignIn(email);
        Assert.True(_app.Phone.WaitFor(() => _app.Service<IAuthenticationService>().IsAuthenticated));
        return service;
    }

    [Fact]
    public void CurrentProviderComesFromTheServerThenFromMemory()
    {
        _app.Reset();
        // Signed out, there is no current provider.
        Assert.Null(_app.Phone.Await(() => NewService().GetCurrentProviderAsync()));

        var service = SignedIn(PhoneFixture.ClientEmail);
        var current = _app.Phone.Await(() => service.GetCurrentProviderAsync());
        Assert.Equal(("147001", "homehealth", "BIRCHWOOD HOME HEALTH"), (current.Id, current.Category, current.Name));
        // The second call returns the same instance, so the result is held in memory.
        Assert.Same(current, _app.Phone.Await(() => service.GetCurrentProviderAsync()));
        Assert.Equal("147001", _app.Phone.Await(() => SecureStorage.GetAsync("CurrentProviderId")));

        // A stored id that the server no longer knows gives way to the current provider.
        _app.Phone.Await(() => service.SetCurrentProviderAsync(new Provider { Q2 = "999999", Category = "hospice" }));
        Assert.Equal("147001", _app.Phone.Await(() => NewService().GetCurrentProviderAsync()).Id);
        Assert.Equal("147001", _app.Phone.Await(() => SecureStorage.GetAsync("CurrentProviderId")));
    }

    [Fact]
    public void SetAndClearRaiseTheEventAndTheStoredChoiceSurvivesARestart()
    {
        var service = SignedIn(PhoneFixture.ClientEmail);
        var seen = new List<Provider>();
        service.OnProviderChanged += (_, p) => seen.Add(p);
        var hospice = new Provider { Q2 = "141501", Category = "hospice" };

        Assert.True(_app.Phone.Await(() => service.SetCurrentProviderAsync(hospice)));
        // A new service reads the stored hospice id and loads its name from the server.
        Assert.Equal("Lantern Hospice", _app.Phone.Await(() => NewService().GetCurrentProviderAsync()).Name);

        _app.Phone.Await(() => service.ClearCurrentProviderAsync());
        // The event fired twice: with the chosen provider on set, and with null on clear.
        Assert.Equal(new[] { hospice, null }, seen);
        Assert.Null(_app.Phone.Await(() => SecureStorage.GetAsync("CurrentProviderId")));
    }

    [Fact]
    public void UnknownProvidersGiveNullOrThrow()
    {
        var service = SignedIn("client2@example.com");
        Assert.Null(_app.Phone.Await(() => service.GetCurrentProviderAsync()));

        // A direct lookup of an unknown id throws instead of returning null.
        Assert.Throws<HttpRequestException>(() => _app.Phone.Await(() => service.GetProviderByIdAsync("999999", "hospice")));
        _app.Phone.Await(() => service.SetCurrentProviderAsync(new Provider { Q2 = "999999", Category = "hospice" }));
        // With no server-side current provider and an unknown stored id, the result is null.
        Assert.Null(_app.Phone.Await(() => NewService().GetCurrentProviderAsync()));
    }
}
