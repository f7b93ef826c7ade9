/*
 * Resolves services from the running MAUI application's container and throws
 * InvalidOperationException for any unregistered type, so classes built without constructor
 * injection can still get their dependencies.
 */
using System;
using Microsoft.Maui.Controls;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace minotec.Services
{
    public class ServiceLocator
    {
        public static IServiceProvider Provider { get; set; } = null!;
        
        /// <summary>
        /// Looked up again on every read.
        /// </summary>
        public static IAuthenticationService AuthService => GetService<IAuthenticationService>();
        
        public static T GetService<T>() where T : class => IPlatformApplication.Current.Services.GetService<T>() ?? throw new InvalidOperationException($"Service {typeof(T).Name} not found");
    }
}
