using System.Diagnostics;
using Android.App;
using Android.Runtime;
using minotec.Platforms.Android;

namespace minotec;

[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    /// <summary>
    /// The built services go to ServiceLocator before the app object is created, since App and
    /// the pages read it.
    /// </summary>
    protected override MauiApp CreateMauiApp()
    {
        Trace.Listeners.Add(new CustomTraceListener());
        var mauiApp = MauiProgram.CreateMauiApp();
        ServiceLocator.Initialize(mauiApp.Services);
        return mauiApp;
    }
}
