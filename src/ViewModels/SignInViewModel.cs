using System;
using System.Net.Http.Json;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using minotec.Services;
using minotec.Models;
using System.Threading.Tasks;

namespace minotec.ViewModels
{
    /// <summary>
    /// ViewModel for the sign-in page
    /// Holds email and password inputs
    /// Navigates to the home page on sign-in
    /// Implements loading state management for UI responsiveness during sign-in
    /// </summary>
    public class SignInViewModel : BaseViewModel
    {
        private string _email;
        private string _password;
        private bool _isBusy;
        private readonly HttpClient _httpClient = new HttpClient();

        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public ICommand SignInCommand { get; }

        public SignInViewModel(IAuthenticationService authService) 
            : base(authService)
        {
            SignInCommand = new Command(async () => await SignIn());
        }

        /// <summary>
        /// The IsBusy check drops repeated taps while a sign-in is in progress; the finally block
        /// always resets it.
        /// </summary>
        private async Task SignIn()
        {
            if (IsBusy) return;

            try
            {
                IsBusy = true;

                // The server checks the credentials; only the token it returns signs the user in
                // through the authentication service.
                var response = await _httpClient.PostAsJsonAsync($"{MauiProgram.Configuration["ApiBaseUrl"]}signin", new { email = Email, password = Password });
                var reply = response.IsSuccessStatusCode ? await response.Content.ReadFromJsonAsync<Views.ServerSignInResponse>() : null;
                if (string.IsNullOrEmpty(reply?.Token))
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Sign in failed", "OK");
                    return;
                }
                _authService.SetToken(reply.Token);

                // Navigate to Home by going to root
                await Shell.Current.GoToAsync("//HomePage");
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Sign in failed", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
