// Stand-in for the Android types in Android.Content that the app names. Called members only.
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public class Context
    {
        public Resources? Resources => Resources.ForApp;
    }

    [Flags]
    public enum ActivityFlags
    {
        SingleTop = 0x20000000
    }

    public class Intent
    {
        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// The context is ignored and Component holds the type itself, whereas Android's Intent
        /// keeps a ComponentName built from the context's package and the class.
        /// </summary>
        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string? Action { get; set; }
        public Type? Component { get; }
        public ActivityFlags Flags { get; private set; }
        public Bundle? Extras { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, object? value)
        {
            Extras ??= new Bundle();
            Extras.Values[name] = value;
            return this;
        }

        public bool HasExtra(string name) => Extras?.Values.ContainsKey(name) ?? false;

        public object? GetParcelableExtra(string name) =>
            Extras != null && Extras.Values.TryGetValue(name, out var value) ? value : null;
    }

    public class IntentFilter
    {
        private readonly List<string> _dataTypes = new();

        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }

        /// <summary>
        /// Any string is added without a check, unlike Android, which throws
        /// MalformedMimeTypeException for a malformed MIME type.
        /// </summary>
        public void AddDataType(string type) => _dataTypes.Add(type);
    }
}

namespace Android.Content.PM
{
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }

    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000
    }
}

namespace Android.Content.Res
{
    /// <summary>
    /// The app's resources: string values come from Platforms/Android/Resources/values/strings.xml,
    /// which the app assembly carries, looked up by the id's name in the resource designer.
    /// </summary>
    public class Resources
    {
        internal static Resources? ForApp { get; set; }

        private readonly Dictionary<string, string> _strings;
        private readonly Dictionary<int, string> _names;

        internal Resources(System.Reflection.Assembly app)
        {
            _strings = new Dictionary<string, string>();
            using var stream = app.GetManifestResourceStream("values/strings.xml");
            if (stream != null)
            {
                foreach (var element in System.Xml.Linq.XDocument.Load(stream).Root!.Elements("string"))
                {
                    _strings[(string)element.Attribute("name")!] = element.Value;
                }
            }
            _names = typeof(_Microsoft.Android.Resource.Designer.ResourceConstant.String)
                .GetFields()
                .ToDictionary(f => (int)f.GetRawConstantValue()!, f => f.Name);
        }

        public string GetString(int id)
        {
            if (_names.TryGetValue(id, out var name) && _strings.TryGetValue(name, out var value))
            {
                return value;
            }
            throw new NotFoundException($"String resource ID #0x{id:x}");
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace _Microsoft.Android.Resource.Designer
{
    /// <summary>What the build generates from the app's resources on a phone.</summary>
    public class ResourceConstant
    {
        public class String
        {
            public const int google_maps_api_key = 0x7f100001;
        }
    }
}
