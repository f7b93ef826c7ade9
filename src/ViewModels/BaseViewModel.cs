using System.ComponentModel;
using minotec.Services;

namespace minotec.ViewModels
{
    /// <summary>
    /// Base for the view models: holds the authentication service and raises property changes.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly IAuthenticationService _authService;

        public BaseViewModel(IAuthenticationService authService)
        {
            _authService = authService;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
