/*
 * Checks that the fixture's recorded start screen shows the splash page and that the app then
 * reaches home by itself.
 */
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class StartTests
{
    private readonly PhoneFixture _app;

    public StartTests(PhoneFixture app)
    {
        _app = app;
    }

    [Fact]
    public void StartShowsSplashThenHome()
    {
        Assert.Contains("//SplashPage", _app.StartScreen);
        Assert.True(_app.Phone.WaitFor(() => _app.Phone.Route == "//HomePage"));
    }
}
