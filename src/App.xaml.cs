/*
 * Starts the app by initializing the service locator and taking its authentication service. It
 * then picks a start route from a stored guest flag and the signed-in role, and hands both to
 * AppShell as the main page.
 */
using System;
using minotec.Services;

namespace minotec;

public partial class App : Microsoft.Maui.Controls.Application
{
    private bool _initialized = false;
    private IAuthenticationService _authService;

    public App()
    {
        try
        {
            InitializeComponent();
            
            // Initialize ServiceLocator and get the service
            ServiceLocator.Initialize();
            _authService = ServiceLocator.AuthService;
            
            // Fails early, since every later step dereferences the service.
            if (_authService == null)
            {
                throw new InvalidOperationException("AuthService initialization failed");
            }

            var isGuest = Microsoft.Maui.Storage.Preferences.Default.Get("IsGuest", false);
            var startPage = "//HomePage";

            // Signed-out users are treated as clients rather than sent to sign-in; an
            // authenticated non-employee starts on "//HomePage" as well.
            if (isGuest || !_authService.IsAuthenticated)
            {
                _authService.SetDefaultRole(Models.UserRole.Client);
                startPage = "//HomePage";
            }
            else if (_authService.IsAuthenticated && 
                     _authService.CurrentRole == Models.UserRole.Employee)
            {
                // Only a non-guest authenticated employee gets here, because the guest flag takes
                // priority over the stored role.
                startPage = "//EmployeeHomePage";
            }

            MainPage = new AppShell(_authService, startPage);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"App start error: {ex}");
            // A bare throw keeps the original stack trace, so startup still fails after logging.
            throw;
        }
    }
}
