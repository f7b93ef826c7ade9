/*
 * Registers the app's page routes and guards Shell navigation according to whether the user is
 * signed in. Each Navigating event lets relative back moves and fully public routes through. Other
 * targets pass when the user is authenticated. Otherwise the event is cancelled, and profile or
 * visits/taps targets are redirected to a gateway page. The shared _isNavigating flag cancels
 * further protected requests while a redirect is pending. Helpers choose a home page by role,
 * navigate once `Current` is available, and empty the modal and page stacks.
 */
using System.Diagnostics;
using minotec.Models;
using minotec.Services;
using minotec.Views;
namespace minotec;

public partial class AppShell : Shell
{
    private bool _isNavigating;
    private readonly IAuthenticationService _authService;
    private readonly HashSet<string> _protectedRoutes;
    private bool _isLoading;
    private bool _isInitialized;
    private const int NavigationThrottleMs = 500;
    private bool _hasNavigated;
    private Dictionary<string, DateTime> _navigationHistory = new();

    /// <summary>
    /// Any exception raised here is absorbed by the empty catch below, including the null check's
    /// ArgumentNullException, so construction never fails.
    /// </summary>
    public AppShell(IAuthenticationService authService, string initialRoute = "//HomePage")
    {
        try
        {
            _authService =
                authService ?? throw new ArgumentNullException(nameof(authService));

            _protectedRoutes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "///ProfilePage",
                "///EditProfilePage",
                "///VisitsPage",
                "///TapsPage"
            };

            InitializeComponent();
            RegisterRoutes();
            Navigating += OnShellNavigating;

            // The navigation task is not awaited, so the constructor returns before the initial
            // route is reached.
            Shell.Current.GoToAsync(initialRoute);
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Shell reads the cancellation before this async void handler resumes, so every e.Cancel()
    /// that must take effect runs before the first await.
    /// </summary>
    private async void OnShellNavigating(
        object? sender, ShellNavigatingEventArgs e)
    {
        try
        {
            // A missing target becomes an empty string, which IsAllowedRoute rejects, so it falls
            // through to the authentication check.
            string targetLocation = e.Target?.Location?.ToString() ?? string.Empty;

            if (targetLocation == ".." || targetLocation == "../..")
            {
                return;
            }

            // These are bare route names compared per path segment, ignoring case.
            var allowedRoutes = new[] { "SignInPage", "SignUpPage", "SplashPage",
        "HomePage", "SearchPage", "QuestionPage",
        "ProfileGatewayPage", "TapsGatewayPage", "ProviderProfilePage"};

            // For example, "//HomePage/ProviderProfilePage?id=5" gives segments HomePage and
            // ProviderProfilePage, which are both listed, so it passes; "//HomePage/SettingsPage"
            // does not.
            if (IsAllowedRoute(targetLocation, allowedRoutes))
            {
                return;
            }

            // While a redirect is in progress, every other protected request is cancelled outright;
            // the redirect itself goes to a public gateway, so it passes above.
            if (_isNavigating)
            {
                e.Cancel();
                return;
            }

            // Authenticated users reach any route, because nothing here cancels for them.
            if (!_authService.IsAuthenticated)
            {
                e.Cancel();

                if (_isNavigating)
                {
                    return;
                }
                _isNavigating = true;

                try
                {
                    // Contains matches substrings, so "EditProfilePage" is also sent to
                    // ProfileGatewayPage.
                    if (targetLocation.Contains("ProfilePage"))
                    {
                        await Shell.Current.GoToAsync("//ProfileGatewayPage", true);
                        return;
                    }

                    // Unauthenticated targets that match neither branch, such as SettingsPage, are
                    // cancelled without any redirect.
                    if (targetLocation.Contains("VisitsPage") ||
                        targetLocation.Contains("TapsPage"))
                    {
                        await Shell.Current.GoToAsync("//TapsGatewayPage", true);
                        return;
                    }
                }
                catch (Exception)
                { }
                finally
                {
                    // The flag is cleared only after the redirect has been awaited, so requests
                    // arriving meanwhile hit the cancel at the earlier check.
                    _isNavigating = false;
                }

                return;
            }

        }
        catch (Exception ex)
        {
            // Any failure in the guard blocks the navigation rather than letting it through.
            e.Cancel();
        }
        finally
        {
            // Runs on every exit, including the early returns, so the flag cannot stay set.
            _isNavigating = false;
        }
    }

    /// <summary>
    /// Strips the query string, then splits the path on '/' and drops empty parts. It returns true
    /// only if at least one segment remains and every segment is in the list: "//SignInPage" is
    /// true, and "" is false.
    /// </summary>
    private static bool IsAllowedRoute(string location, string[] allowedRoutes)
    {
        var path = location.Split('?')[0];
        var segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        return segments.Length > 0 &&
            segments.All(s => allowedRoutes.Contains(s, StringComparer.OrdinalIgnoreCase));
    }

    private void RegisterRoutes()
    {
        try
        {
            // System pages
            Routing.RegisterRoute("ProfileGatewayPage", typeof(ProfileGatewayPage));
            Routing.RegisterRoute("TapsGatewayPage", typeof(TapsGatewayPage));
            Routing.RegisterRoute("LoadingPage", typeof(LoadingPage));

            // Register routes for pages in Views folder
            Routing.RegisterRoute("HomePage", typeof(HomePage));
            Routing.RegisterRoute("SearchPage", typeof(SearchPage));
            Routing.RegisterRoute("ProfilePage", typeof(ProfilePage));
            Routing.RegisterRoute("VisitsPage", typeof(VisitsPage));
            Routing.RegisterRoute("QuestionPage", typeof(QuestionPage));
            Routing.RegisterRoute("SettingsPage", typeof(SettingsPage));
            Routing.RegisterRoute("SavedAgenciesPage", typeof(SavedAgenciesPage));
            Routing.RegisterRoute("ChangePasswordPage", typeof(ChangePasswordPage));
            Routing.RegisterRoute("SignUpPage", typeof(SignUpPage));

            // Provider Profile Page Route
            Routing.RegisterRoute("ProviderProfilePage", typeof(ProviderProfilePage));

            // Edit Profile Page Route
            Routing.RegisterRoute("EditProfilePage", typeof(EditProfilePage));
            
            // Geocode Page Route
            Routing.RegisterRoute("GeocodePage", typeof(GeocodePage));
            
            // Employee Child Pages (relative routes within employee shell tab)
            Routing.RegisterRoute("EmployeeSettingsPage", typeof(Views.Employee.EmployeeSettingsPage));
        }
        catch (Exception ex)
        {
            // Rethrows so that a registration failure reaches the constructor, whose catch absorbs
            // it.
            throw;
        }
    }

    /// <summary>
    /// Runs at most once, because _isInitialized is set before any await, so a second call made
    /// while the first is pending also skips. Employees go to //EmployeeHomePage and every other
    /// authenticated role goes to //HomePage. When the user is not authenticated, no navigation
    /// happens.
    /// </summary>
    private async Task InitializeNavigation()
    {
        // Prevent multiple initializations
        if (_isInitialized || _hasNavigated)
        {
            Debug.WriteLine("✅ AppShell InitializeNavigation: Already initialized, skipping");
            return;
        }

        try
        {
            _isInitialized = true;

            Debug.WriteLine($"🔍 AppShell InitializeNavigation: Checking authentication...");
            Debug.WriteLine($"   - IsAuthenticated: {_authService.IsAuthenticated}");
            Debug.WriteLine($"   - CurrentRole: {_authService.CurrentRole}");
            Debug.WriteLine($"   - UserId: {_authService.CurrentUserId}");

            if (_authService.IsAuthenticated)
            {
                Debug.WriteLine($"✅ User is authenticated, navigating to appropriate home page...");
                // Set only on the authenticated path, so an unauthenticated run leaves only
                // _isInitialized blocking later calls.
                _hasNavigated = true;

                // Check user role
                if (_authService.CurrentRole == UserRole.Employee)
                {
                    Debug.WriteLine($"✅ AppShell: Navigating to EmployeeHomePage for Employee role");
                    await GoToAsync("//EmployeeHomePage");
                    Debug.WriteLine($"✅ AppShell: Successfully navigated to EmployeeHomePage");
                }
                else
                {
                    Debug.WriteLine($"✅ AppShell: Navigating to HomePage for {_authService.CurrentRole} role");
                    await GoToAsync("//HomePage");
                    Debug.WriteLine($"✅ AppShell: Successfully navigated to HomePage");
                }
            }
            else
            {
                Debug.WriteLine($"⚠️ User not authenticated, staying at SplashPage");
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"❌ AppShell InitializeNavigation ERROR: {ex.Message}");
        }
    }

    /// <summary>
    /// If no current Shell exists, waits 200 ms once and checks again. If there is still none, the
    /// navigation is silently skipped, and errors are swallowed too.
    /// </summary>
    private async Task GoToAsync(string location)
    {
        try
        {
            if (Current == null)
            {
                await Task.Delay(200);
            }

            if (Current != null)
            {
                await Current.GoToAsync(location, true);
            }
        }
        catch (Exception ex)
        {
        }
    }

    private async Task ClearNavigationStacksAndRetry()
    {
        try
        {
            // Pops modal pages first, then regular pages down to the root at count 1, all without
            // animation. Current is re-read on each loop, and an exception stops the popping.
            while(Current?.Navigation?.ModalStack?.Count > 0)
            {
                await Current.Navigation.PopModalAsync(false);
            }

            while(Current?.Navigation?.NavigationStack?.Count > 1)
            {
                await Current.Navigation.PopAsync(false);
            }
        }
        catch(Exception ex)
        {
        }
    }
}
