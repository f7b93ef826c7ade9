// The phone stand-in's parts: the UI thread's dispatcher, the app's storage in the data folder,
// the launcher and pickers, the handlers that attach pages to the window, and a watch on HTTP.
using System.Diagnostics;
using System.Text.Json;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace Android
{
    internal sealed class UiSynchronizationContext : SynchronizationContext
    {
        private readonly Phone _phone;

        public UiSynchronizationContext(Phone phone)
        {
            _phone = phone;
        }

        public override void Post(SendOrPostCallback d, object? state) => _phone.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => _phone.Run(() => d(state));

        public override SynchronizationContext CreateCopy() => this;
    }

    internal sealed class UiDispatcherProvider : IDispatcherProvider, IDispatcher
    {
        private readonly Phone _phone;

        public UiDispatcherProvider(Phone phone)
        {
            _phone = phone;
        }

        public IDispatcher? GetForCurrentThread() => this;

        public bool IsDispatchRequired => !_phone.IsUiThread;

        public bool Dispatch(Action action)
        {
            _phone.Post(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => _phone.Post(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new UiTimer(_phone);

        private sealed class UiTimer : IDispatcherTimer
        {
            private readonly Phone _phone;
            private Timer? _timer;

            public UiTimer(Phone phone)
            {
                _phone = phone;
            }

            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => _timer != null;
            public event EventHandler? Tick;

            public void Start()
            {
                Stop();
                _timer = new Timer(_ => _phone.Post(() =>
                {
                    if (!IsRepeating)
                    {
                        Stop();
                    }
                    Tick?.Invoke(this, EventArgs.Empty);
                }), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }
    }

    /// <summary>A JSON file of keys and values, as Android keeps shared preferences.</summary>
    internal class JsonStore
    {
        private readonly string _path;
        private readonly object _gate = new();
        protected readonly Dictionary<string, JsonElement> Values;

        public JsonStore(string path)
        {
            _path = path;
            Values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)) ?? new()
                : new();
        }

        protected void Update(Action<Dictionary<string, JsonElement>> change)
        {
            lock (_gate)
            {
                change(Values);
                File.WriteAllText(_path, JsonSerializer.Serialize(Values));
            }
        }
    }

    /// <summary>
    /// MAUI's Android preferences keep each shared name in its own SharedPreferences file. This
    /// stub keeps every name in one JSON file, with keys written as "sharedName/key".
    /// </summary>
    internal sealed class PhonePreferences : JsonStore, IPreferences
    {
        public PhonePreferences(string path) : base(path)
        {
        }

        private static string Key(string key, string? sharedName) => sharedName == null ? key : $"{sharedName}/{key}";

        public bool ContainsKey(string key, string? sharedName = null) => Values.ContainsKey(Key(key, sharedName));

        public void Remove(string key, string? sharedName = null) => Update(v => v.Remove(Key(key, sharedName)));

        public void Clear(string? sharedName = null) =>
            Update(v =>
            {
                foreach (var k in v.Keys.Where(k => sharedName == null ? !k.Contains('/') : k.StartsWith(sharedName + "/")).ToList())
                {
                    v.Remove(k);
                }
            });

        public void Set<T>(string key, T value, string? sharedName = null) =>
            Update(v => v[Key(key, sharedName)] = JsonSerializer.SerializeToElement(value));

        /// <summary>
        /// Any type that JSON can read comes back here. MAUI's preferences accept only a fixed set
        /// of types, such as int, bool, double, long, string and DateTime, and throw
        /// NotSupportedException for others.
        /// </summary>
        public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
            Values.TryGetValue(Key(key, sharedName), out var value) ? value.Deserialize<T>()! : defaultValue;
    }

    /// <summary>
    /// MAUI's Android secure storage encrypts values with a key from the Android keystore. This
    /// stub writes them as plain JSON text in the data folder.
    /// </summary>
    internal sealed class PhoneSecureStorage : JsonStore, ISecureStorage
    {
        public PhoneSecureStorage(string path) : base(path)
        {
        }

        public Task<string?> GetAsync(string key) =>
            Task.FromResult(Values.TryGetValue(key, out var value) ? value.GetString() : null);

        public Task SetAsync(string key, string value)
        {
            Update(v => v[key] = JsonSerializer.SerializeToElement(value));
            return Task.CompletedTask;
        }

        public bool Remove(string key)
        {
            var removed = false;
            Update(v => removed = v.Remove(key));
            return removed;
        }

        public void RemoveAll() => Update(v => v.Clear());
    }

    internal sealed class PhoneFileSystem : IFileSystem
    {
        private readonly string _folder;

        public PhoneFileSystem(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(CacheDirectory);
            Directory.CreateDirectory(AppDataDirectory);
        }

        public string CacheDirectory => Path.Combine(_folder, "cache");
        public string AppDataDirectory => Path.Combine(_folder, "files");

        /// <summary>
        /// On Android, app package files are read from the APK's assets. Here they are read from
        /// the program's base directory.
        /// </summary>
        public Task<Stream> OpenAppPackageFileAsync(string filename) =>
            Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));

        public Task<bool> AppPackageFileExistsAsync(string filename) =>
            Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
    }

    internal sealed class PhoneLauncher : ILauncher
    {
        private readonly Phone _phone;

        public PhoneLauncher(Phone phone)
        {
            _phone = phone;
        }

        /// <summary>
        /// Android's launcher checks that some activity can handle the URI. This stub always
        /// answers true.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        /// <summary>
        /// Nothing is started: the address is only recorded in Opened and reported to Output.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri)
        {
            _phone.Opened.Add(uri.ToString());
            _phone.Output?.Invoke($"(the phone opens {uri})");
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request) => OpenAsync(new Uri(request.File!.FullPath));

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    /// <summary>The file and photo pickers return the file the user chose with `photo`, once.</summary>
    internal sealed class PhonePicker : IFilePicker, IMediaPicker
    {
        private readonly Phone _phone;

        public PhonePicker(Phone phone)
        {
            _phone = phone;
        }

        /// <summary>
        /// The picker's file types (FilePickerFileType.Images...) come from platform code that throws
        /// on plain net10.0, in the type's static initializer: here each is "any file".
        /// </summary>
        public static void InstallFileTypes()
        {
            var harmony = new HarmonyLib.Harmony("phone.filetypes");
            foreach (var name in new[] { "Image", "Png", "Jpeg", "Video", "Pdf" })
            {
                harmony.Patch(HarmonyLib.AccessTools.Method(typeof(FilePickerFileType), $"Platform{name}FileType"),
                    prefix: new HarmonyLib.HarmonyMethod(typeof(PhonePicker), nameof(AnyFile)));
            }
        }

        private static bool AnyFile(ref FilePickerFileType __result)
        {
            __result = new FilePickerFileType(new Dictionary<DevicePlatform, IEnumerable<string>> { [DevicePlatform.Android] = new[] { "*/*" } });
            return false;
        }

        private FileResult? Take()
        {
            var path = _phone.NextPhoto;
            _phone.NextPhoto = null;
            return path == null ? null : new FileResult(Path.GetFullPath(path));
        }

        public bool IsCaptureSupported => false;

        public Task<FileResult?> PickAsync(PickOptions? options = null) => Task.FromResult(Take());

        public Task<IEnumerable<FileResult>?> PickMultipleAsync(PickOptions? options = null) =>
            Task.FromResult<IEnumerable<FileResult>?>(Take() is { } file ? new[] { file } : null);

        public Task<FileResult?> PickPhotoAsync(MediaPickerOptions? options = null) => Task.FromResult(Take());

        public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions? options = null) =>
            Task.FromResult(Take() is { } file ? new List<FileResult> { file } : new List<FileResult>());

        /// <summary>
        /// No camera runs here. Capture hands out NextPhoto just as the pickers do, even though
        /// IsCaptureSupported is false.
        /// </summary>
        public Task<FileResult?> CapturePhotoAsync(MediaPickerOptions? options = null) => Task.FromResult(Take());

        /// <summary>
        /// The video methods never return a file here, whatever NextPhoto holds.
        /// </summary>
        public Task<FileResult?> PickVideoAsync(MediaPickerOptions? options = null) => Task.FromResult<FileResult?>(null);

        public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions? options = null) => Task.FromResult(new List<FileResult>());

        public Task<FileResult?> CaptureVideoAsync(MediaPickerOptions? options = null) => Task.FromResult<FileResult?>(null);
    }

    /// <summary>
    /// The app's services as the window's context sees them, with the phone's alert dialog. A text
    /// screen has no animations, so it has no animation manager.
    /// </summary>
    internal sealed class PhoneServices : IServiceProvider, IKeyedServiceProvider
    {
        private const string DisplayAlertKey = "Microsoft.Maui.Controls.DisplayAlert";
        private readonly IServiceProvider _services;

        public PhoneServices(IServiceProvider services)
        {
            _services = services;
        }

        public object? GetService(Type serviceType) =>
            serviceType == typeof(IAnimationManager) ? null : _services.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey)
        {
            if (serviceType == typeof(Func<Page, AlertArguments, Task<bool>>) && DisplayAlertKey.Equals(serviceKey))
            {
                return (Func<Page, AlertArguments, Task<bool>>)Phone.Current.ShowAlert;
            }
            return (_services as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);
        }

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No service for {serviceType}");
    }

    internal abstract class PhoneHandler : IElementHandler
    {
        protected PhoneHandler(IMauiContext context, IElement element)
        {
            MauiContext = context;
            VirtualView = element;
        }

        /// <summary>
        /// MAUI handlers expose a native Android view here. These handlers give themselves, so code
        /// that casts PlatformView to an Android view gets no such view.
        /// </summary>
        public object? PlatformView => this;
        public IElement? VirtualView { get; private set; }
        public IMauiContext? MauiContext { get; private set; }

        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;

        public void SetVirtualView(IElement view) => VirtualView = view;

        /// <summary>
        /// MAUI's handlers map each property change onto the native view. Here property changes,
        /// commands and disconnects reach nothing.
        /// </summary>
        public void UpdateValue(string property)
        {
        }

        public void Invoke(string command, object? args = null)
        {
        }

        public void DisconnectHandler()
        {
        }
    }

    internal sealed class PhoneWindowHandler : PhoneHandler, IWindowHandler
    {
        public PhoneWindowHandler(IMauiContext context, IWindow window) : base(context, window)
        {
        }

        IWindow IWindowHandler.VirtualView => (IWindow)VirtualView!;
        object IWindowHandler.PlatformView => this;
    }

    internal sealed class PhoneViewHandler : PhoneHandler, IViewHandler
    {
        public PhoneViewHandler(IMauiContext context, IView view) : base(context, view)
        {
        }

        public bool HasContainer { get; set; }
        public object? ContainerView => null;
        IView? IViewHandler.VirtualView => (IView?)VirtualView;

        /// <summary>
        /// Every view measures as zero size here, unlike MAUI's Android handlers, which measure the
        /// native view.
        /// </summary>
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;

        public void PlatformArrange(Rect frame)
        {
        }
    }

    /// <summary>Android's named font sizes, in sp.</summary>
    internal sealed class PhoneFontSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Title => 24,
            NamedSize.Header => 96,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14
        };
    }

    /// <summary>Counts HTTP requests in flight, so the phone knows when the app has its answers.</summary>
    internal static class HttpWatch
    {
        private static int s_inFlight;
        private static long s_lastChange;

        public static int InFlight => Volatile.Read(ref s_inFlight);
        public static long LastChange => Volatile.Read(ref s_lastChange);

        static HttpWatch()
        {
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object?>>(e =>
                    {
                        if (e.Key == "System.Net.Http.Request")
                        {
                            Interlocked.Increment(ref s_inFlight);
                        }
                        else if (e.Key == "System.Net.Http.Response")
                        {
                            Interlocked.Decrement(ref s_inFlight);
                        }
                        else
                        {
                            return;
                        }
                        Volatile.Write(ref s_lastChange, Environment.TickCount64);
                    }), name => name is "System.Net.Http.Request" or "System.Net.Http.Response");
                }
            }));
        }

        public static void Start()
        {
        }

        private sealed class Observer<T> : IObserver<T>
        {
            private readonly Action<T> _next;

            public Observer(Action<T> next)
            {
                _next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => _next(value);
        }
    }
}
