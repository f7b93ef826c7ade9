/*
 * Builds a bottom row of icon buttons inside NavbarGrid. It picks an employee layout with three
 * columns or a client layout with five, based on the stored IsGuest preference and the auth
 * service's sign-in state and role. SetupNavbar makes that choice. It runs in the constructor and
 * again whenever the handler or parent changes, so the bar is rebuilt as the control is attached.
 * Both layout builders queue their work on the main thread, clear the grid and wire each button's
 * Clicked to an absolute Shell route.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Storage;
using System;
using System.Threading.Tasks;
using minotec.Services;
using minotec.Models;

namespace minotec.Controls;

public partial class NavigationBar : ContentView
{
    /// <summary>
    /// Taken from ServiceLocator at construction and may be null; every read below treats a null
    /// service as signed out.
    /// </summary>
    private readonly IAuthenticationService _authService;

    public NavigationBar()
    {
        InitializeComponent();
        _authService = ServiceLocator.AuthService;
        SetupNavbar();
    }

    private void SetupNavbar()
    {
        try
        {
            // The guest flag defaults to false when the key was never stored. A guest gets the
            // client bar even when the auth service reports a signed-in user.
            var isGuest = Preferences.Default.Get("IsGuest", false);
            // A null service yields false here and a null role on the next line, so both lead to
            // the client bar.
            var isAuthenticated = _authService?.IsAuthenticated ?? false;
            var role = _authService?.CurrentRole;

            // If not authenticated or is guest, show client navbar
            if (isGuest || !isAuthenticated)
            {
                SetupClientNavbar();
                return;
            }

            // Setup navbar based on role
            bool isEmployee = role == UserRole.Employee || role == UserRole.Supervisor;

            // Clear any existing items
            NavbarGrid.Children.Clear();
            // This clear runs at once, while each builder clears again later on the main thread,
            // so the grid may show empty briefly.
            NavbarGrid.ColumnDefinitions.Clear();

            // After the early return, isAuthenticated is true and isGuest is false, so only
            // isEmployee decides. Employee or Supervisor gets three buttons; any other role,
            // including null, gets the client bar.
            if (isEmployee && isAuthenticated && !isGuest)
            {
                SetupEmployeeNavbar();
            }
            else
            {
                SetupClientNavbar();
            }
        }
        catch (Exception)
        {
            // Any exception while reading the preference or auth state falls back to the client
            // bar.
            SetupClientNavbar();
        }
    }

    protected override void OnHandlerChanged()
    {
        base.OnHandlerChanged();
        // Re-evaluates the layout, so a sign-in change since construction shows when the control
        // gets a handler.
        SetupNavbar();
    }

    protected override void OnParentSet()
    {
        base.OnParentSet();
        // Each call queues a fresh rebuild, and since every rebuild clears first, the last one
        // queued decides what is shown.
        SetupNavbar();
    }

    private void SetupEmployeeNavbar()
    {
        // Posted to the main thread, so the caller returns before the grid changes. Clearing first
        // keeps repeated calls from stacking buttons.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                NavbarGrid.Children.Clear();
                NavbarGrid.ColumnDefinitions.Clear();

                // Three equal star columns split the width into thirds.
                NavbarGrid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                };

                var homeButton = CreateNavButton("\ue88a", 0);
                var visitsButton = CreateNavButton("\ue896", 1);
                var settingsButton = CreateNavButton("\ue7fd", 2);

                // Employee routes start with //, replacing the Shell stack, and do no sign-in
                // check at click time.
                homeButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//EmployeeHomePage");
                visitsButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//EmployeeVisitsPage");
                settingsButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//EmployeeSettingsPage");

                // The Add calls set each button's column; the column passed to CreateNavButton
                // does not place it.
                NavbarGrid.Add(homeButton, 0, 0);
                NavbarGrid.Add(visitsButton, 1, 0);
                NavbarGrid.Add(settingsButton, 2, 0);
            }
            catch (Exception)
            {
            }
        });
    }

    private void SetupClientNavbar()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                NavbarGrid.Children.Clear();
                NavbarGrid.ColumnDefinitions.Clear();

                // Five star columns give each button one fifth of the width.
                NavbarGrid.ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                };

                var homeButton = CreateNavButton("\ue88a", 0);
                var searchButton = CreateNavButton("\ue8b6", 1);
                var profileButton = CreateNavButton("\ue7fd", 2);
                var visitsButton = CreateNavButton("\ue896", 3);
                var questionButton = CreateNavButton("\ue887", 4);

                NavbarGrid.Add(homeButton, 0, 0);
                NavbarGrid.Add(searchButton, 1, 0);
                NavbarGrid.Add(profileButton, 2, 0);
                NavbarGrid.Add(visitsButton, 3, 0);
                NavbarGrid.Add(questionButton, 4, 0);

                homeButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//HomePage");
                searchButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//SearchPage");
                // Sign-in is checked at click time rather than build time. A sign-out after the
                // bar was built therefore still routes to the gateway page.
                profileButton.Clicked += async (s, e) =>
                {
                    try
                    {
                        var isGuest = Preferences.Default.Get("IsGuest", false);
                        // A null service counts as signed out, as in SetupNavbar.
                        if (!(_authService?.IsAuthenticated ?? false) || isGuest)
                        {
                            // Failures are swallowed because an exception escaping an async void
                            // handler would crash the app.
                            await Shell.Current.GoToAsync("//ProfileGatewayPage", true);
                        }
                        else
                        {
                            await Shell.Current.GoToAsync("//ProfilePage", true);
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
                // Uses the same test as the profile button: signed-out or guest users go to
                // TapsGatewayPage, others to VisitsPage.
                visitsButton.Clicked += async (s, e) =>
                {
                    try
                    {
                        var isGuest = Preferences.Default.Get("IsGuest", false);
                        if (!(_authService?.IsAuthenticated ?? false) || isGuest)
                        {
                            await Shell.Current.GoToAsync("//TapsGatewayPage", true);
                        }
                        else
                        {
                            await Shell.Current.GoToAsync("//VisitsPage", true);
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
                questionButton.Clicked += async (s, e) => await Shell.Current.GoToAsync("//QuestionPage");
            }
            catch (Exception)
            {
            }
        });
    }

    /// <summary>
    /// Redirects signed-out or guest users by substring: a route containing ProfilePage goes to
    /// ProfileGatewayPage, and one containing VisitsPage or TapsPage goes to TapsGatewayPage.
    /// Everything else, and every route for signed-in users, passes through animated. For example,
    /// //ProfilePage for a guest lands on //ProfileGatewayPage.
    /// </summary>
    private async Task NavigateBasedOnAuth(string route)
    {
        try
        {
            var isGuest = Preferences.Default.Get("IsGuest", false);
            if (!(_authService?.IsAuthenticated ?? false) || isGuest)
            {
                // Handle navigation for non-authenticated users
                if (route.Contains("ProfilePage"))
                {
                    await Shell.Current.GoToAsync("//ProfileGatewayPage", true);
                    return;
                }
                else if (route.Contains("VisitsPage") || route.Contains("TapsPage"))
                {
                    await Shell.Current.GoToAsync("//TapsGatewayPage", true);
                    return;
                }
            }
            await Shell.Current.GoToAsync(route, true);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Returns a button drawing the glyph from the MaterialIcons font, black at size 24; the
    /// caller's Grid.Add positions it.
    /// </summary>
    private ImageButton CreateNavButton(string glyph, int column)
    {
        return new ImageButton
        {
            Source = new FontImageSource
            {
                FontFamily = "MaterialIcons",
                Glyph = glyph,
                Color = Colors.Black,
                Size = 24
            },
        };
    }
}
