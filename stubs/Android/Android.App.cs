// Stand-in for the Android types in Android.App that the app names (Mono.Android on a phone).
// Called members only; the phone behind them is Phone.cs.
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    /// <summary>The application object; its Context is the one Android hands every caller.</summary>
    public class Application : Context
    {
        public static Context Context { get; internal set; } = new Context();

        public Application()
        {
        }

        public Application(IntPtr handle, JniHandleOwnership ownership)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        public Intent? Intent { get; set; }

        protected virtual void OnCreate(Android.OS.Bundle? savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent? intent)
        {
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Mutable = 0x02000000,
        UpdateCurrent = 0x08000000
    }

    /// <summary>An intent that the system fires later on the activity's behalf.</summary>
    public sealed class PendingIntent
    {
        private PendingIntent(Activity activity, Intent intent)
        {
            Activity = activity;
            Intent = intent;
        }

        internal Activity Activity { get; }
        internal Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent((Activity)context, intent);
        }
    }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1
    }
}

namespace Android.OS
{
    /// <summary>A key-value bag, as Android passes extras and saved state.</summary>
    public class Bundle
    {
        internal readonly Dictionary<string, object?> Values = new();
    }
}
