using CommunityToolkit.Maui;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using minotec.Controls;
using minotec.Services;
using minotec.ViewModels;
using minotec.Views;
#if ANDROID
using Android.OS;
#endif

namespace minotec;

public static class MauiProgram
{
    /// <summary>
    /// The app's settings: appsettings.json, overridden by environment variables. Classes that are
    /// not built by dependency injection read ApiBaseUrl and RealTimeServerUrl from here.
    /// </summary>
    public static IConfiguration Configuration { get; private set; }

    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("MaterialIcons-Regular.ttf", "MaterialIcons");
            });

        // Load appsettings
        var assembly = typeof(App).Assembly;
        var stream = assembly.GetManifestResourceStream("minotec.appsettings.json");
        var config = new ConfigurationBuilder()
            .AddJsonStream(stream)
            .AddEnvironmentVariables()
            .Build();
        Configuration = config;

        // Register configuration
        builder.Configuration.AddConfiguration(config);

        // Register IHttpClientFactory
        builder.Services.AddSingleton<IHttpClientFactory, HttpClientFactory>();

        builder.Services.AddSingleton<IApiService, ApiService>();

        builder.Services.AddSingleton<AppShell>();
        builder.Services.AddTransient<EmployeeProfilePage>(serviceProvider =>
            new EmployeeProfilePage(serviceProvider.GetRequiredService<IImageCacheService>()));

        builder.Services.AddSingleton<INFCService, NFCService>();

        builder.Services.AddTransient<ProfilePage>(serviceProvider =>
            new ProfilePage(serviceProvider.GetRequiredService<IImageCacheService>()));

        builder.Services.AddTransient<EditProfilePage>(serviceProvider =>
            new EditProfilePage(serviceProvider.GetRequiredService<IImageCacheService>()));

        builder.Services.AddTransient<SavedAgenciesPage>(serviceProvider =>
            new SavedAgenciesPage(
                serviceProvider.GetRequiredService<IAgencyRequestService>(),
                serviceProvider.GetRequiredService<IRealTimeService>()
            ));
        builder.Services.AddSingleton<IAgencyRequestService, AgencyRequestService>();
        builder.Services.AddSingleton<IRealTimeService, RealTimeService>();
        builder.Services.AddSingleton<IImageCacheService, ImageCacheService>();
        builder.Services.AddSingleton<IAuthenticationService, AuthenticationService>();
        builder.Services.AddSingleton<ITapSimulatorService, TapService>();
        builder.Services.AddSingleton<IProviderService, ProviderService>();
        builder.Services.AddSingleton(new DatabaseService(config.GetConnectionString("Providers")));

#if DEBUG
        builder.Logging.AddDebug();
#endif

        return builder.Build();
    }
}
