using Android;
using Xunit;

namespace minotec.Tests;

/// <summary>
/// One phone for the whole run, as the app's statics (ServiceLocator, MauiProgram.Configuration)
/// live once per process. It points the app at the server stand-in and MariaDB on this machine.
/// </summary>
public sealed class PhoneFixture
{
    public const string ClientEmail = "client@example.com";
    public const string EmployeeEmail = "employee@example.com";
    public const string Password = "Passw0rd!";
    public const string ClientTag = "04A1B2C3D4E5F6";

    public PhoneFixture()
    {
        Environment.SetEnvironmentVariable("ApiBaseUrl", Environment.GetEnvironmentVariable("ApiBaseUrl") ?? "http://127.0.0.1:5001/api/");
        Environment.SetEnvironmentVariable("RealTimeServerUrl", Environment.GetEnvironmentVariable("RealTimeServerUrl") ?? "http://127.0.0.1:5001");
        Environment.SetEnvironmentVariable("ConnectionStrings__Providers", Environment.GetEnvironmentVariable("ConnectionStrings__Providers")
            ?? "Server=127.0.0.1;Port=3306;Database=minotec;User ID=minotec;Password=minotec;SslMode=None");
        var data = Path.Combine(Path.GetTempPath(), "minotec-tests-" + Guid.NewGuid().ToString("N"));
        Phone = Phone.Start(typeof(MainApplication).Assembly, data);
        StartScreen = Phone.Screen();
    }

    public Phone Phone { get; }

    /// <summary>The screen right after the start, before the splash moves on.</summary>
    public string StartScreen { get; }

    public T Service<T>() where T : class => ServiceLocator.GetService<T>();

    /// <summary>Signed out, alerts and popups closed, on home: where each test begins.</summary>
    public void Reset()
    {
        Phone.WaitFor(() => Phone.Route != "//SplashPage");
        while (Phone.Alerts.Count > 0 || Phone.TopPage != Phone.CurrentPage)
        {
            Phone.Back();
        }
        Phone.ClearToasts();
        Phone.Run(() => ServiceLocator.AuthService.ClearToken());
        Phone.Go("//HomePage");
    }

    /// <summary>Signs in through the sign-in page, as a user would.</summary>
    public void SignIn(string email, string password = Password)
    {
        Phone.Go("//SignInPage");
        Phone.Type("Email", email);
        Phone.Type("Password", password);
        Phone.Tap("Sign In");
    }

    public bool Shows(string text) => Phone.WaitFor(() => Phone.Screen().Contains(text));
}

[CollectionDefinition("phone")]
public sealed class PhoneCollection : ICollectionFixture<PhoneFixture>
{
}
