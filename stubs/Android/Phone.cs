// The phone stand-in: one UI thread, the app's storage in a data folder, alerts, popups, toasts,
// the launcher, the file and photo pickers, the NFC reader, and a text screen with touches.
// It starts the app as Android does: the application class, then the launcher activity.
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;
using System.Text.Json;
using Android.Content.Res;
using Android.Nfc;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Handlers;

namespace Android
{
    public sealed class Phone
    {
        private readonly BlockingCollection<Action> _queue = new();
        private readonly Thread _uiThread;
        private readonly List<Alert> _alerts = new();
        private readonly List<string> _toasts = new();
        private readonly List<(int Number, Element Element)> _touchables = new();
        private readonly ConditionalWeakTable<object, View> _itemViews = new();
        private int _busy;
        private long _lastWork;

        private Phone(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            _uiThread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _uiThread.Start();
        }

        public static Phone Current { get; private set; } = null!;

        public string DataFolder { get; }

        public Window? Window { get; private set; }

        /// <summary>Addresses opened through the launcher, oldest first.</summary>
        public List<string> Opened { get; } = new();

        /// <summary>Errors the UI thread caught (an async void handler that threw).</summary>
        public List<Exception> Errors { get; } = new();

        /// <summary>The file the next photo or file picker returns.</summary>
        public string? NextPhoto { get; set; }

        public Action<string>? Output { get; set; }

        /// <summary>
        /// Starts the app in the given assembly on a new phone. nfc is the phone's reader: "on",
        /// "off" (present, turned off) or "none" (no reader).
        /// </summary>
        public static Phone Start(Assembly app, string dataFolder, string nfc = "on")
        {
            HttpWatch.Start();
            var phone = new Phone(dataFolder);
            Current = phone;
            phone.Install(nfc);
            phone.Run(() =>
            {
                Content.Res.Resources.ForApp = new Resources(app);
                var applicationType = app.GetTypes().Single(t => t.GetCustomAttribute<Android.App.ApplicationAttribute>() != null);
                // Android's runtime creates the application class with its own Java peer handle;
                // here it is built by reflection with a zero handle and no peer.
                var application = (Android.App.Application)Activator.CreateInstance(applicationType, IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer)!;
                Android.App.Application.Context = application;
                application.OnCreate();
                var activityType = app.GetTypes().Single(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
                var activity = (Microsoft.Maui.MauiAppCompatActivity)Activator.CreateInstance(activityType)!;
                // The activity's OnCreate, OnStart and OnResume run back to back in one UI-thread
                // action. On Android the system calls these lifecycle steps itself and can stop or
                // recreate the activity between them.
                activity.Start();
            });
            phone.WaitForIdle();
            return phone;
        }

        private void Install(string nfc)
        {
            DispatcherProvider.SetCurrent(new UiDispatcherProvider(this));
            DependencyService.RegisterSingleton<IFontNamedSizeService>(new PhoneFontSizes());
            SetDefault(typeof(Preferences), "SetDefault", new PhonePreferences(Path.Combine(DataFolder, "preferences.json")));
            SetDefault(typeof(SecureStorage), "SetDefault", new PhoneSecureStorage(Path.Combine(DataFolder, "secure-storage.json")));
            SetDefault(typeof(FileSystem), "SetCurrent", new PhoneFileSystem(DataFolder));
            SetDefault(typeof(Launcher), "SetDefault", new PhoneLauncher(this));
            SetDefault(typeof(FilePicker), "SetDefault", new PhonePicker(this));
            SetDefault(typeof(MediaPicker), "SetDefault", new PhonePicker(this));
            PhonePicker.InstallFileTypes();
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.NonPublic | BindingFlags.Static)!
                .Invoke(null, new object[] { (Func<bool>)(() => IsUiThread), (Action<Action>)Post });
            NfcAdapter.Default = nfc == "none" ? null : new NfcAdapter { IsEnabled = nfc != "off" };
        }

        private static void SetDefault(Type type, string method, object implementation) =>
            type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new[] { implementation });

        // ---- the UI thread ----

        internal bool IsUiThread => Thread.CurrentThread == _uiThread;

        internal void Post(Action action)
        {
            Interlocked.Increment(ref _busy);
            _queue.Add(action);
        }

        public void RunOnUiThread(Action action) => Post(action);

        /// <summary>Runs the function on the UI thread and waits for it (and the task it returns).</summary>
        public T Run<T>(Func<T> function)
        {
            if (IsUiThread)
            {
                return function();
            }
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    done.SetResult(function());
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        public void Run(Action action) => Run(() =>
        {
            action();
            return true;
        });

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Errors.Add(ex);
                }
                finally
                {
                    Volatile.Write(ref _lastWork, Environment.TickCount64);
                    Interlocked.Decrement(ref _busy);
                }
                if (Volatile.Read(ref _busy) == 0)
                {
                    EnsureHandlers();
                }
            }
        }

        /// <summary>
        /// Waits until the app is idle: no UI work and no HTTP request in flight for a while, or
        /// the timeout has passed.
        /// </summary>
        public void WaitForIdle(int quietMs = 300, int timeoutMs = 15000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            while (Environment.TickCount64 < end)
            {
                if (IsIdle(quietMs))
                {
                    return;
                }
                Thread.Sleep(20);
            }
        }

        public bool IsIdle(int quietMs = 300) =>
            Volatile.Read(ref _busy) == 0 && HttpWatch.InFlight == 0 &&
            Environment.TickCount64 - Math.Max(Volatile.Read(ref _lastWork), HttpWatch.LastChange) >= quietMs;

        /// <summary>Waits until the condition holds on the UI thread; false when the timeout passes first.</summary>
        public bool WaitFor(Func<bool> condition, int timeoutMs = 15000)
        {
            var end = Environment.TickCount64 + timeoutMs;
            do
            {
                if (Run(condition))
                {
                    return true;
                }
                Thread.Sleep(50);
            }
            while (Environment.TickCount64 < end);
            return false;
        }

        // ---- window, pages and their handlers ----

        internal void Attach(Window window, IMauiContext context)
        {
            Context = context;
            Window = window;
            // MAUI's Android window handler works on the activity's native window. This handler
            // has no native view, and pages only get PhoneViewHandler instances from
            // EnsureHandlers or ModalPushing.
            window.Handler = new PhoneWindowHandler(context, window);
            // A modal page is on the screen before it appears, so its alerts can show from OnAppearing.
            window.ModalPushing += (_, e) => e.Modal.Handler ??= new PhoneViewHandler(context, e.Modal);
            if (window.Page is Shell shell)
            {
                shell.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentItem) || e.PropertyName == nameof(Shell.CurrentState))
                    {
                        Post(CreateCurrentContent);
                    }
                };
                shell.Navigated += (_, _) => Post(CreateCurrentContent);
            }
            EnsureHandlers();
            CreateCurrentContent();
        }

        internal IMauiContext? Context { get; private set; }

        public Shell? Shell => Window?.Page as Shell;

        /// <summary>Shell makes a page when its content is asked for; Android asks when it shows it.</summary>
        private void CreateCurrentContent()
        {
            var content = Shell?.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null)
            {
                ((IShellContentController)content).GetOrCreateContent();
            }
            EnsureHandlers();
        }

        private void EnsureHandlers()
        {
            if (Window == null || Context == null)
            {
                return;
            }
            foreach (var page in Pages())
            {
                if (page.Handler == null)
                {
                    page.Handler = new PhoneViewHandler(Context, page);
                }
            }
        }

        private IEnumerable<Page> Pages()
        {
            if (Window?.Page is Page root)
            {
                yield return root;
                if (ShellPage != null)
                {
                    yield return ShellPage;
                }
                foreach (var modal in root.Navigation.ModalStack)
                {
                    yield return modal;
                }
            }
        }

        /// <summary>The page on top: the last modal page, else the shell's current page.</summary>
        public Page? TopPage => Run(() => Pages().LastOrDefault());

        /// <summary>The shell's current page, under any modal page.</summary>
        public Page? CurrentPage => Run(() => ShellPage ?? Window?.Page);

        /// <summary>The shell's own page (Shell.CurrentPage gives the modal page on top).</summary>
        private Page? ShellPage => Shell?.Navigation.NavigationStack.LastOrDefault()
            ?? (Shell?.CurrentItem?.CurrentItem?.CurrentItem as IShellContentController)?.Page;

        public string? Route => Run(() => Shell?.CurrentState?.Location?.OriginalString);

        // ---- alerts and toasts ----

        public IReadOnlyList<Alert> Alerts => Run(() => _alerts.ToList());

        public IReadOnlyList<string> Toasts => Run(() => _toasts.ToList());

        /// <summary>
        /// MAUI on Android shows an alert dialog here. This stub only records the alert, and the
        /// returned task stays pending until Answer or Back completes it.
        /// </summary>
        internal Task<bool> ShowAlert(Page page, AlertArguments arguments)
        {
            var alert = new Alert(arguments.Title, arguments.Message, arguments.Accept, arguments.Cancel, arguments);
            Run(() => _alerts.Add(alert));
            return arguments.Result.Task;
        }

        /// <summary>
        /// An Android toast shows for its length and then goes away by itself. Here the text stays
        /// in the list, and on every rendered screen, until ClearToasts.
        /// </summary>
        internal void ShowToast(string text) => Run(() => _toasts.Add(text));

        /// <summary>Presses a button of the alert on top.</summary>
        public void Answer(string button)
        {
            Run(() =>
            {
                var alert = _alerts.LastOrDefault() ?? throw new InvalidOperationException("No alert is open");
                bool result;
                if (string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase))
                {
                    result = true;
                }
                else if (string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
                {
                    result = false;
                }
                else
                {
                    throw new InvalidOperationException($"The alert has no button '{button}'");
                }
                _alerts.Remove(alert);
                alert.Arguments.SetResult(result);
            });
            WaitForIdle();
        }

        // ---- touches ----

        /// <summary>Taps the element with that number on the last screen, or the first with that text.</summary>
        public void Tap(string target)
        {
            Run(() =>
            {
                var element = Find(target, e => true);
                switch (element)
                {
                    case Button button:
                        button.SendClicked();
                        break;
                    case ImageButton imageButton:
                        imageButton.SendClicked();
                        break;
                    case CollectionViewItem item:
                        item.Owner.SelectedItem = item.Item;
                        break;
                    case View view when Tappable(view) is { } gesture:
                        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance)!
                            .Invoke(gesture, new object?[] { view, null });
                        break;
                    default:
                        throw new InvalidOperationException($"'{target}' cannot be tapped");
                }
            });
            WaitForIdle();
        }

        public void Type(string target, string text)
        {
            Run(() =>
            {
                if (Find(target, e => e is Entry or Editor) is InputView input)
                {
                    input.Text = text;
                }
                else
                {
                    throw new InvalidOperationException($"'{target}' is not a text field");
                }
            });
            WaitForIdle();
        }

        public void Pick(string target, string item)
        {
            Run(() =>
            {
                if (Find(target, e => e is Picker) is not Picker picker)
                {
                    throw new InvalidOperationException($"'{target}' is not a picker");
                }
                var items = picker.ItemsSource?.Cast<object>().ToList() ?? picker.Items.Cast<object>().ToList();
                var index = items.FindIndex(i => string.Equals(Describe(i), item, StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                {
                    throw new InvalidOperationException($"The picker has no item '{item}'");
                }
                picker.SelectedIndex = index;
            });
            WaitForIdle();
        }

        /// <summary>The phone's NFC setting: turns its reader on or off.</summary>
        public bool NfcEnabled
        {
            get => NfcAdapter.Default?.IsEnabled == true;
            set => NfcAdapter.Default!.IsEnabled = value;
        }

        /// <summary>A tag comes near the phone; false when no app took it.</summary>
        public bool Nfc(string uidHex)
        {
            var adapter = NfcAdapter.Default;
            var tag = new Tag(Convert.FromHexString(uidHex), "android.nfc.tech.NfcA");
            var taken = adapter != null && adapter.Discover(tag);
            WaitForIdle();
            return taken;
        }

        /// <summary>Opens a Shell route, as a link into the app would.</summary>
        public void Go(string route)
        {
            Run(() => Shell!.GoToAsync(route));
            WaitForIdle();
        }

        /// <summary>The back button: closes the alert or top modal page, else goes back in the shell.</summary>
        public void Back()
        {
            Run(() =>
            {
                if (_alerts.Count > 0)
                {
                    var alert = _alerts[^1];
                    _alerts.RemoveAt(_alerts.Count - 1);
                    alert.Arguments.SetResult(false);
                    return Task.CompletedTask;
                }
                var root = Window!.Page!;
                if (root.Navigation.ModalStack.Count > 0)
                {
                    return root.Navigation.PopModalAsync();
                }
                // Back at the shell's root does nothing here, while Android's back button at the
                // root would leave the app.
                return Shell != null && Shell.Navigation.NavigationStack.Count > 1 ? Shell.GoToAsync("..") : Task.CompletedTask;
            });
            WaitForIdle();
        }

        private Element Find(string target, Func<Element, bool> kind)
        {
            if (int.TryParse(target, out var number))
            {
                var found = _touchables.FirstOrDefault(t => t.Number == number).Element;
                if (found != null && kind(found))
                {
                    return found;
                }
                throw new InvalidOperationException($"No element [{number}] on the screen");
            }
            Render();
            foreach (var (_, element) in _touchables)
            {
                if (kind(element) && Texts(element).Any(t => string.Equals(t, target, StringComparison.OrdinalIgnoreCase)))
                {
                    return element;
                }
            }
            throw new InvalidOperationException($"No element '{target}' on the screen");
        }

        /// <summary>The texts an element shows, its own or, for a group, its labels'.</summary>
        private IEnumerable<string> Texts(Element element)
        {
            switch (element)
            {
                case Button b:
                    yield return b.Text ?? "";
                    break;
                case InputView i:
                    yield return (i as Entry)?.Placeholder ?? "";
                    yield return i.Text ?? "";
                    break;
                case Picker p:
                    yield return p.Title ?? "";
                    break;
                case Label l:
                    yield return LabelText(l);
                    break;
                case ImageButton ib:
                    yield return ImageName(ib.Source);
                    break;
            }
            if (element is CollectionViewItem item)
            {
                element = item.View;
            }
            if (element is not Label && element is IVisualTreeElement tree)
            {
                foreach (var child in Children(tree).OfType<Element>())
                {
                    foreach (var text in Texts(child))
                    {
                        yield return text;
                    }
                }
            }
        }

        private static TapGestureRecognizer? Tappable(View view) =>
            view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        // ---- the screen ----

        /// <summary>The screen as text: the route and page, its elements, and what is open on top.</summary>
        public string Screen() => Run(Render);

        private string Render()
        {
            _touchables.Clear();
            var text = new StringBuilder();
            var shellPage = ShellPage ?? Window?.Page;
            text.AppendLine($"== {Shell?.CurrentState?.Location?.OriginalString ?? "(no route)"} ({shellPage?.GetType().Name})");
            if (shellPage != null)
            {
                Write(text, shellPage is ContentPage content ? content.Content : shellPage, 1);
            }
            foreach (var modal in Window?.Page?.Navigation.ModalStack ?? Array.Empty<Page>())
            {
                var name = modal is IPopupHost host ? host.PopupName : modal.GetType().Name;
                text.AppendLine($"-- popup {name}");
                Write(text, modal is ContentPage content ? content.Content : modal, 1);
            }
            foreach (var toast in _toasts)
            {
                text.AppendLine($"-- toast: {toast}");
            }
            foreach (var alert in _alerts)
            {
                var buttons = string.Join(" | ", new[] { alert.Accept, alert.Cancel }.Where(b => !string.IsNullOrEmpty(b)));
                text.AppendLine($"-- alert: {alert.Title}: {alert.Message} [{buttons}]");
            }
            return text.ToString();
        }

        /// <summary>Toasts last until the next screen has shown them.</summary>
        public void ClearToasts() => Run(() => _toasts.Clear());

        private void Write(StringBuilder text, Element? element, int depth)
        {
            if (element == null || (element is VisualElement { IsVisible: false }))
            {
                return;
            }
            var line = Describe(element);
            if (element is View view && (Tappable(view) != null || element is Button or ImageButton or InputView or Picker))
            {
                _touchables.Add((_touchables.Count + 1, element));
                line = $"[{_touchables.Count}] {(line.Length > 0 ? line : "(tap)")}";
            }
            if (line.Length > 0)
            {
                text.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            if (element is ItemsView itemsView)
            {
                WriteItems(text, itemsView, depth);
                return;
            }
            if (element is Label or Button or InputView or Picker)
            {
                return;
            }
            if (element is IVisualTreeElement tree)
            {
                foreach (var child in Children(tree).OfType<Element>())
                {
                    Write(text, child, depth);
                }
            }
        }

        private static IEnumerable<IVisualTreeElement> Children(IVisualTreeElement tree) =>
            tree is ContentView { Content: { } content } ? new[] { (IVisualTreeElement)content } : tree.GetVisualChildren();

        private void WriteItems(StringBuilder text, ItemsView itemsView, int depth)
        {
            var items = itemsView.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (items.Count == 0)
            {
                switch (itemsView.EmptyView)
                {
                    case View empty:
                        Write(text, empty, depth);
                        break;
                    case string empty:
                        text.Append(' ', depth * 2).AppendLine(empty);
                        break;
                }
                return;
            }
            foreach (var item in items)
            {
                if (!_itemViews.TryGetValue(item, out var view))
                {
                    var template = itemsView.ItemTemplate is DataTemplateSelector selector
                        ? selector.SelectTemplate(item, itemsView)
                        : itemsView.ItemTemplate;
                    view = template?.CreateContent() as View ?? new Label { Text = Describe(item) };
                    view.BindingContext = item;
                    _itemViews.Add(item, view);
                }
                if (Tappable(view) == null && itemsView is SelectableItemsView selectable && selectable.SelectionMode != SelectionMode.None)
                {
                    _touchables.Add((_touchables.Count + 1, new CollectionViewItem(selectable, item, view)));
                    text.Append(' ', depth * 2).AppendLine($"[{_touchables.Count}] (item)");
                    Write(text, view, depth + 1);
                }
                else
                {
                    Write(text, view, depth);
                }
            }
        }

        private static string Describe(object element) => element switch
        {
            Label label => LabelText(label),
            Button button => $"Button {button.Text}",
            ImageButton imageButton => $"ImageButton {ImageName(imageButton.Source)}",
            Entry entry => $"Entry <{entry.Placeholder}> = {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? new string('*', entry.Text.Length) : entry.Text)}",
            Editor editor => $"Editor <{editor.Placeholder}> = {editor.Text}",
            Picker picker => $"Picker <{picker.Title}> = {Describe(picker.SelectedItem ?? "")} {{{string.Join(" | ", (picker.ItemsSource ?? (System.Collections.IList)picker.Items).Cast<object>().Select(Describe))}}}",
            ActivityIndicator { IsRunning: true } => "(busy)",
            Image image when image.Source is not null => $"Image {ImageName(image.Source)}",
            Element => "",
            _ => element.ToString() ?? ""
        };

        private static string LabelText(Label label) =>
            label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : Glyphs.GetValueOrDefault(label.Text ?? "", label.Text ?? "");

        /// <summary>Material icon glyphs the app uses, named as the icon font names them.</summary>
        private static readonly Dictionary<string, string> Glyphs = new()
        {
            ["\ue88a"] = "home", ["\ue8b6"] = "search", ["\ue7fd"] = "person", ["\ue896"] = "list", ["\ue887"] = "help",
            ["\ue87d"] = "favorite", ["\ue87e"] = "favorite_border"
        };

        private static string ImageName(ImageSource? source) => source switch
        {
            FileImageSource file => file.File,
            FontImageSource font => Glyphs.TryGetValue(font.Glyph ?? "", out var name) ? name : $"glyph {font.Glyph}",
            StreamImageSource => "(picture)",
            UriImageSource uri => uri.Uri?.ToString() ?? "",
            _ => ""
        };

        /// <summary>An item of a collection view that a tap selects.</summary>
        private sealed class CollectionViewItem : Element
        {
            public CollectionViewItem(SelectableItemsView owner, object item, View view)
            {
                Owner = owner;
                Item = item;
                View = view;
            }

            public SelectableItemsView Owner { get; }
            public object Item { get; }
            public View View { get; }
        }

        public sealed record Alert(string Title, string Message, string Accept, string Cancel, AlertArguments Arguments);
    }

    /// <summary>A page that hosts a popup shows on the screen under the popup's name.</summary>
    public interface IPopupHost
    {
        string PopupName { get; }
    }
}
