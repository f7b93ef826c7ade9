/*
 * Contract for sign-in state and role checks: a token string is set, read, validated, refreshed or
 * cleared, and role members report the current user's role and id, guest status and which routes
 * are allowed.
 */
using System.Threading.Tasks;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Maui.Storage;
using minotec.Models;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;

namespace minotec.Services
{
    public interface IAuthenticationService
    {
        bool IsAuthenticated { get; }
        Task<bool> ValidateToken();
        void SetToken(string token);
        string GetToken();
        void ClearToken();
        Task<bool> RefreshAuthenticationState();
        /// <summary>
        /// The tuple pairs a success flag with a message for the caller to show.
        /// </summary>
        Task<(bool Success, string Message)> ChangePasswordAsync(string currentPassword, string newPassword);
        
        // Funcionalidades de roles
        UserRole CurrentRole { get; }
        string CurrentUserId { get; }
        /// <summary>
        /// Roles come from UserRole: Client is 0, Employee 1 and Supervisor 2.
        /// </summary>
        bool HasRole(UserRole role);
        bool IsGuest { get; }
        bool CanAccessRoute(string route);
        void SetDefaultRole(UserRole role);
        string GetEmployeeId();
        string GetEmployeeName();
    }
}
