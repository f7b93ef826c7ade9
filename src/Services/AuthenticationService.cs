/*
 * Keeps the signed-in user's JWT in memory and mirrors it to application preferences, so the
 * sign-in state survives restarts. A guest flag, also kept in preferences, overrides everything:
 * while it is set, the user counts as not authenticated and can only reach a few routes. SetToken
 * stores a token with a locally computed 24-hour expiry, and ClearToken wipes that state.
 * IsAuthenticated checks only that expiry. ValidateToken asks the server, but at most once per
 * five minutes, and clears the token when the server refuses it. The user id, employee id, name
 * and role are read from the token's claims without checking its signature.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Maui.Storage;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Net.Http.Headers;
using minotec.Models;
using System.Net.Http.Json;
using System.Linq;

namespace minotec.Services
{
    /// <summary>
    /// Service for handling user authentication, token management, and API communication
    /// Implements JWT token handling and storage in application preferences
    /// Manages token caching and automatic validation
    /// Provides methods for token validation with caching to minimize API calls
    /// </summary>
    public class AuthenticationService : IAuthenticationService
    {
        private readonly HttpClient _httpClient;
        /// <summary>
        /// This base URL is joined directly to paths such as "user-profile" with no separator, so
        /// the configured value must end with a slash.
        /// </summary>
        private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
        private const string TokenKey = "UserToken";
        private const string TokenExpirationKey = "TokenExpiration";
        private const string LastValidationKey = "LastValidation";
        /// <summary>
        /// The window in which a previous successful server check is reused. Suppose a check at
        /// 12:00: a call at 12:04 returns true with no request, and a call at 12:05 goes to the
        /// server again.
        /// </summary>
        private const int ValidationCacheMinutes = 5;

        /// <summary>
        /// The in-memory copies of the token, its expiry and the last server check. They are filled
        /// by SetToken, by IsAuthenticated and by a successful ValidateToken, and nulled by
        /// ClearToken.
        /// </summary>
        private string _cachedToken;
        private DateTime? _cachedExpiration;
        private DateTime? _lastValidation;

        private UserRole _currentRole;
        
        public bool IsGuest
        {
            // Reads the preference directly on each access, so a flag written by other members
            // through Preferences is seen at once.
            get => Preferences.Default.Get("IsGuest", false);
            private set
            {
                _isGuest = value;
                Preferences.Default.Set("IsGuest", value);
            }
        }

        private bool _isGuest;
        public UserRole CurrentRole => _currentRole;

        /// <summary>
        /// The user_id claim of the stored token, or null when there is no readable token.
        /// </summary>
        public string CurrentUserId
        {
            get
            {
                try
                {
                    var token = GetToken();
                    if (string.IsNullOrEmpty(token)) return null;

                    // ReadToken only decodes the token and does not check its signature, so this
                    // is a claim value, not a verified identity. A malformed token throws, and the
                    // catch turns that into null.
                    var jwtToken = new JwtSecurityTokenHandler().ReadToken(token) as JwtSecurityToken;
                    return jwtToken?.Claims.FirstOrDefault(c => c.Type == "user_id")?.Value;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public bool HasRole(UserRole role)
        {
            // A role set for a guest does not count here, because IsAuthenticated is false while
            // the guest flag is set.
            return IsAuthenticated && _currentRole == role;
        }

        public AuthenticationService()
        {
            var handler = new HttpClientHandler();
            
            _httpClient = new HttpClient(handler);
            
            // The guest role is applied first. A stored token with a role claim, loaded next, then
            // replaces it.
            if (IsGuest)
            {
                SetUserRole("client"); // Default guest role
            }
            
            LoadTokenFromPreferences();
        }


        public void SetDefaultRole(UserRole role)
        {
            _currentRole = role;
            
            // Only an unauthenticated client becomes a guest. Any other role just updates the
            // in-memory role and leaves preferences alone.
            if (role == UserRole.Client && !IsAuthenticated)
            {
                Preferences.Default.Set("IsGuest", true);
            }
        }

        public void SetUserRole(string roleFromApi)
        {
            // The match ignores case, so "Employee" and "EMPLOYEE" both give Employee. Any other
            // value, including an empty string, gives Client.
            _currentRole = roleFromApi.ToLower() switch
            {
                "employee" => UserRole.Employee,
                "supervisor" => UserRole.Supervisor,
                _ => UserRole.Client
            };
        }

        public string GetEmployeeId()
        {
            try
            {
                var token = GetToken();
                if (string.IsNullOrEmpty(token)) return null;

                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;

                // Try common claim names
                var empIdClaim = jwtToken?.Claims.FirstOrDefault(c => c.Type == "employeeId");
                if (empIdClaim != null)
                {
                    return empIdClaim.Value;
                }

                var userIdClaim = jwtToken?.Claims.FirstOrDefault(c => c.Type == "user_id");
                if (userIdClaim != null)
                {
                    return userIdClaim.Value;
                }

                var subClaim = jwtToken?.Claims.FirstOrDefault(c => c.Type == "sub");
                if (subClaim != null)
                {
                    return subClaim.Value;
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public string GetEmployeeName()
        {
            try
            {
                var token = GetToken();
                if (string.IsNullOrEmpty(token)) return null;

                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;

                // Try common claim names for employee name
                var nameClaim = jwtToken?.Claims.FirstOrDefault(c => 
                    c.Type == "name" || 
                    c.Type == "given_name" || 
                    c.Type == "http://schemas.xmlsoap.org/ws/2005/05/identity/claims/name" ||
                    c.Type == "full_name");
                
                if (nameClaim != null)
                {
                    return nameClaim.Value;
                }

                return null;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public void LogTokenClaims()
        {
            try
            {
                var token = GetToken();
                if (string.IsNullOrEmpty(token))
                {
                    return;
                }

                var handler = new JwtSecurityTokenHandler();
                var jwtToken = handler.ReadToken(token) as JwtSecurityToken;

                foreach (var claim in jwtToken?.Claims)
                {
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void LoadTokenFromPreferences()
        {
            try
            {
                // Only the token and role are restored here. The expiry is read later by
                // IsAuthenticated, and _lastValidation stays null, so the first ValidateToken
                // after startup always calls the server.
                _cachedToken = Preferences.Get(TokenKey, string.Empty);
                if (!string.IsNullOrEmpty(_cachedToken))
                {
                    var handler = new JwtSecurityTokenHandler();
                    var secToken = handler.ReadToken(_cachedToken) as JwtSecurityToken;
                    var roleClaim = secToken?.Claims.FirstOrDefault(claim => claim.Type == "role");
                    
                    if (roleClaim != null)
                    {
                        SetUserRole(roleClaim.Value);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Determines if the current authentication state allows access to a specific route
        /// Handles special case for guest users who can access limited routes
        /// </summary>
        /// <param name="route">The route being accessed</param>
        /// <returns>True if access is allowed, false if access should be denied</returns>
        public bool CanAccessRoute(string route)
        {   
            // Always allow access to these routes regardless of auth state
            if (route.Contains("SignInPage", StringComparison.OrdinalIgnoreCase) ||
                route.Contains("SplashPage", StringComparison.OrdinalIgnoreCase) ||
                route == ".." ||
                route == "../..")
            {
                return true;
            }

            // Special case for guest users
            if (Preferences.Default.Get("IsGuest", false))
            {
                // Guest users can only access HomePage, SearchPage and auth-related pages
                var allowedGuestRoutes = new[] { "HomePage", "SearchPage", "SignInPage", "SignUpPage", "ProviderProfilePage" };
                // A guest is allowed only if one of these names appears anywhere in the route, so
                // "//HomePage/Details" is allowed and "//ProfilePage" is not.
                return allowedGuestRoutes.Any(r => route.Contains(r, StringComparison.OrdinalIgnoreCase));
            }

            // For non-guest users, require normal authentication
            if (!IsAuthenticated && !route.Contains("SignInPage", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }



        public bool IsAuthenticated
        {
            get
            {
                try
                {
                    var isGuest = Preferences.Default.Get("IsGuest", false);
                    
                    // The guest check comes first, so a token left in preferences still counts as
                    // signed out while the flag is set.
                    if (isGuest)
                    {
                        return false;
                    }
                    
                    // If we have a cached token and it's not expired, return true without any API calls
                    if (!string.IsNullOrEmpty(_cachedToken) && _cachedExpiration.HasValue)
                    {
                        // Only the local expiry is compared here. The server is never contacted,
                        // so a token the server has revoked still counts until ValidateToken is
                        // called.
                        return DateTime.UtcNow < _cachedExpiration.Value;
                    }

                    // Load token from preferences if cache is empty
                    var token = Preferences.Get(TokenKey, string.Empty);
                    var expirationStr = Preferences.Get(TokenExpirationKey, string.Empty);

                    if (string.IsNullOrEmpty(token) || string.IsNullOrEmpty(expirationStr))
                    {
                        return false;
                    }

                    // The expiry was written with the "O" format, and RoundtripKind parses it back
                    // as UTC, so it compares correctly with UtcNow.
                    if (DateTime.TryParse(expirationStr, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime expiration))
                    {
                        var isValid = DateTime.UtcNow < expiration;
                        // An expired stored token is not cached and not removed, so each later
                        // call reads preferences again and returns false.
                        if (isValid)
                        {
                            // Cache the valid token
                            _cachedToken = token;
                            _cachedExpiration = expiration;
                        }
                        return isValid;
                    }

                    return false;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void SetToken(string token)
        {
            try
            {
                if (string.IsNullOrEmpty(token))
                {
                    ClearToken();
                    return;
                }

                // Storing a real token ends guest mode.
                Preferences.Default.Remove("IsGuest");
                
                // Expiration is 24 hours from now
                var expiration = DateTime.UtcNow.AddHours(24);
                
                // Update cache
                _cachedToken = token;
                _cachedExpiration = expiration;
                _lastValidation = DateTime.UtcNow;
                
                // Parse JWT to get role claim
                var handler = new JwtSecurityTokenHandler();
                // A token that cannot be parsed throws here, and the catch clears everything,
                // including the cache fields set just above. Nothing is written to preferences in
                // that case.
                var secToken = handler.ReadToken(token) as JwtSecurityToken;
                var roleClaim = secToken?.Claims.FirstOrDefault(claim => claim.Type == "role");
                
                if (roleClaim != null)
                {
                    SetUserRole(roleClaim.Value);
                }
                else
                {
                    // A token without a role claim resets any earlier role to Client instead of
                    // keeping it.
                    _currentRole = UserRole.Client; // Default role
                }
                
                // Store in preferences
                Preferences.Set(TokenKey, token);
                Preferences.Set(TokenExpirationKey, expiration.ToString("O")); // ISO 8601 format
                Preferences.Set(LastValidationKey, _lastValidation.Value.ToString("O"));
            }
            catch (Exception)
            {
                ClearToken();
            }
        }

        public string GetToken()
        {
            try
            {
                // Return cached token if available
                if (!string.IsNullOrEmpty(_cachedToken))
                {
                    // An empty string is returned when no token exists anywhere, and callers test
                    // for it with string.IsNullOrEmpty.
                    return _cachedToken;
                }

                return Preferences.Get(TokenKey, string.Empty);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public void ClearToken()
        {
            try
            {
                _cachedToken = null;
                _cachedExpiration = null;
                _lastValidation = null;
                // Signing out leaves the client role and ends guest mode as well, so the user is
                // fully signed out and not a guest.
                _currentRole = UserRole.Client;
                Preferences.Default.Remove("IsGuest");
                Preferences.Remove(TokenKey);
                Preferences.Remove(TokenExpirationKey);
                Preferences.Remove(LastValidationKey);
                
                // Clear the profile image cache
                var cachedImagesPath = Path.Combine(FileSystem.CacheDirectory, "ProfileImages");
                if (Directory.Exists(cachedImagesPath))
                {
                    try
                    {
                        // The profile image cache is deleted recursively. A failure here is
                        // swallowed so that it cannot keep the token from being cleared.
                        Directory.Delete(cachedImagesPath, true);
                    }
                    catch (Exception cacheEx)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        public async Task<bool> ValidateToken()
        {
            try
            {
                if (!IsAuthenticated)
                {
                    return false;
                }

                // Check if we can use cached validation
                if (_lastValidation.HasValue && 
                    (DateTime.UtcNow - _lastValidation.Value).TotalMinutes < ValidationCacheMinutes)
                {
                    return true;
                }

                var token = GetToken();
                // The HttpClient belongs to this service and is shared, so all default headers are
                // cleared before the current token is set.
                _httpClient.DefaultRequestHeaders.Clear();
                _httpClient.DefaultRequestHeaders.Authorization = 
                    new AuthenticationHeaderValue("Bearer", token);

                var endpoint = $"{ApiBaseUrl}user-profile";
                
                var response = await _httpClient.GetAsync(endpoint);

                var isValid = response.IsSuccessStatusCode;
                
                // Only a non-success response clears the token. An exception such as a network
                // failure goes to the catch and returns false with the token kept.
                if (isValid)
                {
                    _lastValidation = DateTime.UtcNow;
                    Preferences.Set(LastValidationKey, _lastValidation.Value.ToString("O"));
                }
                else
                {
                    ClearToken();
                }

                return isValid;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public async Task<bool> RefreshAuthenticationState()
        {
            // The token and role are reloaded from preferences before the check, so a token stored
            // in preferences after construction is picked up.
            LoadTokenFromPreferences();
            return await ValidateToken();
        }

        public async Task<(bool Success, string Message)> ChangePasswordAsync(string currentPassword, string newPassword)
        {
            try
            {
                if (!IsAuthenticated)
                {
                    return (false, "Not authenticated");
                }

                var token = GetToken();
                if (string.IsNullOrEmpty(token))
                {
                    return (false, "Authentication token not found");
                }

                // Set up the authentication header
                _httpClient.DefaultRequestHeaders.Clear();
                _httpClient.DefaultRequestHeaders.Authorization = 
                    new AuthenticationHeaderValue("Bearer", token);

                var content = new StringContent(
                    JsonSerializer.Serialize(new 
                    { 
                        currentPassword,
                        newPassword
                    }),
                    Encoding.UTF8,
                    "application/json");

                // Point directly to the change-password endpoint
                var endpoint = $"{ApiBaseUrl}change-password";
                
                var response = await _httpClient.PostAsync(endpoint, content);
                // The body is read before the status is checked, so a failed response can be
                // searched for a server message.
                var responseContent = await response.Content.ReadAsStringAsync();

                if (response.IsSuccessStatusCode)
                {
                    return (true, "Password changed successfully");
                }
                else
                {
                    try
                    {
                        // On failure, the server's JSON message is used if there is one. Given a
                        // 400 with {"message":"Wrong password"}, the result is (false, "Wrong
                        // password"). A body that is not JSON gives a message with the status code
                        // instead.
                        var errorResponse = JsonSerializer.Deserialize<ErrorResponse>(responseContent,
                            new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
                        return (false, errorResponse?.Message ?? "Failed to change password");
                    }
                    catch
                    {
                        return (false, $"Failed to change password: {response.StatusCode}");
                    }
                }
            }
            catch (Exception ex)
            {
                return (false, "An error occurred while changing password");
            }
        }

        // Model for error response deserialization
        private class ErrorResponse
        {
            public string Message { get; set; }
        }
    }
}
