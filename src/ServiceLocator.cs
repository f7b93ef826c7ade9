/*
 * Gives process-wide static access to one authentication service and one dependency-injection
 * service provider. Whichever Initialize overload first runs while the auth service is null sets
 * it: one uses the passed service or a new AuthenticationService, the other resolves it from the
 * provider. Every setup path, and ResetGuestRole, forces the Client role when the "IsGuest"
 * preference is true or the user is not authenticated. AuthService initializes lazily on first
 * read, while GetService needs the provider overload to have run.
 */
using Microsoft.Extensions.DependencyInjection;
using minotec.Models;
using minotec.Services;
using System;

namespace minotec
{
    public static class ServiceLocator
    {
        private static IAuthenticationService _authService;
        private static IServiceProvider _serviceProvider;

        public static void Initialize(IAuthenticationService? authService = null)
        {
            // Once an auth service is set, later calls change nothing, even when a different
            // service is passed in.
            if (_authService == null)
            {
                _authService = authService ?? new AuthenticationService();
                
                // Special handling for guest mode - default to Client role
                if (Microsoft.Maui.Storage.Preferences.Default.Get("IsGuest", false) || !_authService.IsAuthenticated)
                {
                    _authService.SetDefaultRole(UserRole.Client);
                }
            }
        }

        public static void Initialize(IServiceProvider serviceProvider)
        {
            // The provider is replaced on every call, unlike the auth service, which is only
            // filled while still null.
            _serviceProvider = serviceProvider;
            
            if (_authService == null && _serviceProvider != null)
            {
                _authService = _serviceProvider.GetService<IAuthenticationService>();
                
                // With no registration in the container, _authService stays null, and the
                // AuthService getter later falls back to a new AuthenticationService.
                if (_authService != null)
                {
                    // Special handling for guest mode - default to Client role
                    if (Microsoft.Maui.Storage.Preferences.Default.Get("IsGuest", false) || !_authService.IsAuthenticated)
                    {
                        _authService.SetDefaultRole(UserRole.Client);
                    }
                }
            }
        }

        public static IAuthenticationService AuthService
        {
            get
            {
                if (_authService == null)
                {
                    Initialize();
                }
                return _authService;
            }
        }

        public static T GetService<T>() where T : class
        {
            // Only the provider overload of Initialize sets _serviceProvider, so calling the other
            // overload alone leaves this check failing.
            if (_serviceProvider == null)
            {
                throw new InvalidOperationException("ServiceLocator is not initialized");
            }
            return _serviceProvider.GetService<T>();
        }
        
        // Helper method to ensure guest users always get Client role
        public static void ResetGuestRole()
        {
            // Does nothing before initialization; unlike AuthService, it does not start
            // initialization itself.
            if (_authService != null)
            {
                if (Microsoft.Maui.Storage.Preferences.Default.Get("IsGuest", false) || !_authService.IsAuthenticated)
                {
                    _authService.SetDefaultRole(UserRole.Client);
                }
            }
        }
    }
}
