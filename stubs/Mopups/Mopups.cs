// Stand-in for the Mopups popup library (not served): a popup page shown over the app, pushed and
// popped through MopupService. Here a popup is a modal page of the current window.
namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; }
    }
}

namespace Mopups.Services
{
    using Mopups.Pages;

    public sealed class MopupService
    {
        private readonly List<PopupPage> _popupStack = new();

        public static MopupService Instance { get; } = new MopupService();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        // The window's navigation, not the shell's: like the real overlay, a popup is no shell
        // navigation, so the shell's Navigating event does not see it.
        private static INavigation Navigation =>
            Application.Current?.Windows.FirstOrDefault()?.Navigation
            ?? throw new InvalidOperationException("No window to show a popup in");

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            _popupStack.Add(page);
            await Navigation.PushModalAsync(page, animate);
        }

        /// <summary>Pops the topmost popup; throws when none is open.</summary>
        public async Task PopAsync(bool animate = true)
        {
            if (_popupStack.Count == 0)
            {
                throw new InvalidOperationException("No popup to pop");
            }
            var page = _popupStack[^1];
            _popupStack.RemoveAt(_popupStack.Count - 1);
            var navigation = Navigation;
            if (navigation.ModalStack.Count > 0 && navigation.ModalStack[^1] == page)
            {
                await navigation.PopModalAsync(animate);
            }
        }
    }
}
