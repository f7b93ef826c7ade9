/*
 * Code-behind for the employee home screen. Two bound commands each open a tap popup, labelled Tap
 * In or Tap Out, and wait for it to finish, while a shared flag blocks a second popup meanwhile.
 * Buttons navigate through Shell, and on appearing the page redirects signed-in non-employees.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using minotec.Controls;
using minotec.Services;
using minotec.Models;
using Mopups.Services;

namespace minotec.Views
{
    public partial class EmployeeHomePage : ContentPage
    {
        private readonly ITapSimulatorService _tapService;
        /// <summary>
        /// Set for as long as a popup is shown; both tap handlers check and clear it, so only one
        /// popup runs at a time.
        /// </summary>
        private bool _isScanning;

        public ICommand TapInCommand { get; private set; }
        public ICommand TapOutCommand { get; private set; }

        public EmployeeHomePage()
        {
            InitializeComponent();
            _tapService = ServiceLocator.GetService<ITapSimulatorService>();

            TapInCommand = new Command(async () => await HandleTapIn());
            TapOutCommand = new Command(async () => await HandleTapOut());
            BindingContext = this;
        }

        private async Task HandleTapIn()
        {
            // A repeated tap while a popup is pending returns at once instead of stacking another
            // popup.
            if (_isScanning) return;

            try
            {
                _isScanning = true;
                var popup = new TapPopup("Tap In");
                await MopupService.Instance.PushAsync(popup, true);
                // The result is not used; awaiting it keeps the flag set until the popup finishes.
                await popup.WaitForResult();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Cleared in finally, so a failed push or wait still lets later taps through.
                _isScanning = false;
            }
        }

        private async Task HandleTapOut()
        {
            if (_isScanning) return;

            try
            {
                _isScanning = true;
                var popup = new TapPopup("Tap Out");
                await MopupService.Instance.PushAsync(popup, true);
                await popup.WaitForResult();
            }
            catch (Exception)
            {
            }
            finally
            {
                _isScanning = false;
            }
        }

        private async void OnHomeClicked(object sender, EventArgs e)
        {
            await Task.CompletedTask;
        }

        private async void OnProfileClicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("//ProfilePage");
        }

        private async void OnVisitsClicked(object sender, EventArgs e)
        {
            await Shell.Current.GoToAsync("//EmployeeVisitsPage");
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                var authService = ServiceLocator.AuthService;
                // Unauthenticated users stay; only a signed-in user with a non-employee role is
                // sent away.
                if (authService.IsAuthenticated && authService.CurrentRole != UserRole.Employee)
                {
                    await Shell.Current.GoToAsync("//HomePage");
                    return;
                }
            }
            catch (Exception)
            {
                await DisplayAlert("Error", "An error occurred while loading the page.", "OK");
            }
        }
    }
}
