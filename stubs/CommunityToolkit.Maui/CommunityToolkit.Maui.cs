// Stand-in for CommunityToolkit.Maui (not served): the builder hook, Popup shown with
// ShowPopupAsync and closed with Close(result), and Toast. Called members only. A popup is shown as
// a modal page of the current window; a toast goes to the phone's own toast.
[assembly: Microsoft.Maui.Controls.XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]

namespace CommunityToolkit.Maui
{
    public static class AppBuilderExtensions
    {
        public static MauiAppBuilder UseMauiCommunityToolkit(this MauiAppBuilder builder) => builder;
    }
}

namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short,
        Long
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public sealed class Toast
    {
        private Toast(string text, ToastDuration duration)
        {
            Text = text;
            Duration = duration;
        }

        public string Text { get; }
        public ToastDuration Duration { get; }

        public static Toast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14) =>
            new Toast(message, duration);

        public Task Show(CancellationToken token = default)
        {
            var length = Duration == ToastDuration.Long ? Android.Widget.ToastLength.Long : Android.Widget.ToastLength.Short;
            Android.Widget.Toast.MakeText(Android.App.Application.Context, Text, length).Show();
            return Task.CompletedTask;
        }
    }
}

namespace CommunityToolkit.Maui.Views
{
    public class Popup : ContentView
    {
        private readonly TaskCompletionSource<object?> _result = new();

        public Size Size { get; set; }

        internal Page? Host { get; set; }

        internal Task<object?> Result => _result.Task;

        /// <summary>Closes the popup; ShowPopupAsync then returns the result.</summary>
        public async void Close(object? result = null)
        {
            if (!_result.TrySetResult(result) || Host == null)
            {
                return;
            }
            var navigation = Host.Navigation;
            if (navigation.ModalStack.Count > 0 && navigation.ModalStack[^1] == Host)
            {
                await navigation.PopModalAsync();
            }
        }
    }

    /// <summary>The page a popup is shown in.</summary>
    public sealed class PopupHostPage : ContentPage, Android.IPopupHost
    {
        public PopupHostPage(Popup popup)
        {
            Popup = popup;
            Content = popup;
        }

        public Popup Popup { get; }

        public string PopupName => Popup.GetType().Name;
    }

    public static class PopupExtensions
    {
        public static async Task<object?> ShowPopupAsync(this Page page, Popup popup)
        {
            popup.Host = new PopupHostPage(popup);
            // Shown over the window, as the toolkit does, not through the shell's navigation.
            await (page.Window?.Navigation ?? page.Navigation).PushModalAsync(popup.Host);
            return await popup.Result;
        }
    }
}
