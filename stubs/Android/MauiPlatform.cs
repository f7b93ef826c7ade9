// Stand-in for MAUI's Android platform: MauiApplication builds the app as Android's application
// class does, MauiAppCompatActivity creates the window on OnCreate and hands on new intents, and
// AndroidPlatform holds the current activity (Essentials on net10.0 already has an empty static
// Microsoft.Maui.ApplicationModel.Platform, so the app's `Platform` is aliased to this class).
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public static MauiApplication Current { get; private set; } = null!;

        public IServiceProvider Services { get; protected set; } = null!;

        public IApplication Application { get; protected set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        public override void OnCreate()
        {
            Current = this;
            IPlatformApplication.Current = this;
            var mauiApp = CreateMauiApp();
            Services = mauiApp.Services;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Android.App.Activity
    {
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Microsoft.Maui.ApplicationModel.AndroidPlatform.CurrentActivity = this;
            var platformApplication = MauiApplication.Current;
            var context = new MauiContext(new Android.PhoneServices(platformApplication.Services));
            var window = (Window)platformApplication.Application.CreateWindow(new ActivationState(context));
            Android.Phone.Current.Attach(window, context);
        }

        /// <summary>Android's delivery of an intent to a running SingleTop activity, on the UI thread.</summary>
        internal static void DeliverNewIntent(Android.App.Activity activity, Intent intent)
        {
            Android.Phone.Current.RunOnUiThread(() => ((MauiAppCompatActivity)activity).OnNewIntent(intent));
        }

        internal void Start()
        {
            OnCreate(null);
            OnStart();
            OnResume();
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    public static class AndroidPlatform
    {
        public static Android.App.Activity? CurrentActivity { get; internal set; }
    }
}

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public sealed class Toast
    {
        private readonly string _text;

        private Toast(string text)
        {
            _text = text;
        }

        public static Toast MakeText(Android.Content.Context? context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Android.Phone.Current.ShowToast(_text);
    }
}
