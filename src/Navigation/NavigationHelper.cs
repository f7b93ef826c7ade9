/*
 * Routes Shell navigation by role: an authenticated Employee is sent to employee pages in place of
 * some shared routes, while any other role or a signed-out user goes to the route as given.
 */
using minotec.Models;
using minotec.Services;

namespace minotec.Navigation;

public static class NavigationHelper
{
    public static async Task NavigateBasedOnRole(string route, IAuthenticationService authService)
    {
        // Any exception from Shell navigation is caught and dropped, so callers never see a
        // navigation error.
        try
        {
            // A null service means no navigation happens, not even to the requested route.
            if (authService == null) return;

            // Handle main route redirection based on role
            if (route == "//HomePage")
            {
                // "//HomePage" with an authenticated Employee goes to "//EmployeeHomePage"; any
                // other role, or a signed-out user, lands on "//HomePage" itself.
                if (authService.IsAuthenticated && authService.CurrentRole == UserRole.Employee)
                {
                    await Shell.Current.GoToAsync("//EmployeeHomePage");
                }
                else
                {
                    await Shell.Current.GoToAsync(route);
                }
                return;
            }

            // Handle other routes based on role
            if (authService.IsAuthenticated && authService.CurrentRole == UserRole.Employee)
            {
                // Map contractor routes to employee routes
                switch (route)
                {
                    case "//SearchPage":
                        // Returning here leaves the employee on the current page; no navigation
                        // call is made.
                        return; // Don't navigate, stay in Taps page
                    case "//VisitsPage":
                        await Shell.Current.GoToAsync("//EmployeeVisitsPage");
                        break;
                    case "//QuestionPage":
                        await Shell.Current.GoToAsync("//QuestionPage");
                        break;
                    default:
                        await Shell.Current.GoToAsync(route);
                        break;
                }
            }
            else
            {
                await Shell.Current.GoToAsync(route);
            }
        }
        catch (Exception ex)
        {
            // Ignore navigation errors
        }
    }
}
