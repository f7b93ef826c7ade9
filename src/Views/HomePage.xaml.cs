/*
 * Drives the provider search screen. A search request from the view model is split into zip codes,
 * providers for the selected category are fetched from the database service, and the results go
 * back to the view model with the category's display label. Category buttons restyle themselves
 * and either reuse cached results or rerun the search. The sort popup reorders the list by
 * distance or rating, the heart adds or removes a pending agency request, and tapping a provider
 * opens its profile with a route back here.
 */
using CommunityToolkit.Maui.Views;
using minotec.Controls;
using minotec.Models;
using minotec.Services;
using minotec.ViewModels;

namespace minotec.Views;

public partial class HomePage : ContentPage
{
    private readonly HomeViewModel _viewModel;
    private readonly DatabaseService _databaseService;
    private readonly IAgencyRequestService _agencyRequestService;
    private readonly IAuthenticationService _authService;
    /// <summary>
    /// The label paired with the initial "homehealth" category until a category button replaces it
    /// with its own text.
    /// </summary>
    private string _categoryLabel = "Home Health";
    /// <summary>
    /// The last search text seen; a new text clears the view model's cache before the new results
    /// are stored.
    /// </summary>
    private string _lastSearchText;

    public HomePage()
    {
        InitializeComponent();
        _authService = ServiceLocator.AuthService;
        _databaseService = ServiceLocator.GetService<DatabaseService>();
        _agencyRequestService = ServiceLocator.GetService<IAgencyRequestService>();
        _viewModel = new HomeViewModel(_authService) { SelectedCategory = "homehealth" };
        _viewModel.SearchRequested += OnSearchRequested;
        BindingContext = _viewModel;
    }

    private async void OnSearchRequested(object sender, string searchText)
    {
        try
        {
            if (searchText != _lastSearchText)
            {
                _viewModel.ClearCache();
                _lastSearchText = searchText;
            }

            _viewModel.IsBusy = true;
            // Example: " 12345, ,67890 " gives ["12345", "67890"], because entries that are empty
            // after trimming are dropped; an empty box gives an empty list.
            var zipcodes = searchText.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
            var providers = await _databaseService.GetProvidersByCategory(_viewModel.SelectedCategory, zipcodes);
            _viewModel.UpdateProviders(providers, _categoryLabel);
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"Unable to load providers: {ex.Message}", "OK");
        }
        finally
        {
            _viewModel.IsBusy = false;
        }
    }

    private void OnCategoryClicked(object sender, EventArgs e)
    {
        var selected = (Button)sender;
        _viewModel.SelectedCategory = (string)selected.CommandParameter;
        _categoryLabel = selected.Text;
        foreach (Button button in CategoryButtons.Children)
        {
            // Each child is cast to Button, so the container must hold only buttons; the clicked
            // one gets the active style and every other one the normal style.
            button.Style = (Style)Application.Current.Resources[button == selected ? "ActiveCategoryButtonStyle" : "CategoryButtonStyle"];
        }

        // Switching back to a category that was already searched shows its cached list without a
        // new query; otherwise the current search text is run again through the command.
        if (_viewModel.HasCachedResults(_viewModel.SelectedCategory))
        {
            _viewModel.SwitchToCategory(_viewModel.SelectedCategory, _categoryLabel);
        }
        else
        {
            _viewModel.SearchCommand.Execute(_viewModel.SearchText);
        }
    }

    private async void OnSortClicked(object sender, EventArgs e)
    {
        try
        {
            // Q16 is parsed as the rating; text that is not a number sorts as 0.
            Func<Provider, double> rating = p => double.TryParse(p.Q16, out var value) ? value : 0;
            // A dismissed popup, or any result other than these four, matches no case and leaves
            // the order unchanged.
            switch (await this.ShowPopupAsync(new SortOptionsPopup()))
            {
                case "DistanceAscending":
                    _viewModel.SortProviders(p => p.Distance);
                    break;
                case "DistanceDescending":
                    _viewModel.SortProviders(p => p.Distance, true);
                    break;
                case "RatingAscending":
                    _viewModel.SortProviders(rating);
                    break;
                case "RatingDescending":
                    _viewModel.SortProviders(rating, true);
                    break;
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to sort the providers.", "OK");
        }
    }

    private async void OnHeartClicked(object sender, bool isSelected)
    {
        var heart = (HeartButton)sender;
        try
        {
            // When signed out, the heart is set back to unselected before the redirect, so it does
            // not show a request that was never made.
            if (!_authService.IsAuthenticated)
            {
                heart.IsSelected = false;
                await Shell.Current.GoToAsync("//ProfileGatewayPage");
                return;
            }

            var provider = (Provider)heart.BindingContext;
            if (isSelected)
            {
                // Q2 is the id passed to the request service here and to the profile page below.
                await _agencyRequestService.AddPendingRequest(provider.Q2);
            }
            else
            {
                await _agencyRequestService.RemovePendingRequest(provider.Q2);
            }
            // IsSaved changes only after the service call succeeds.
            provider.IsSaved = isSelected;
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to update the agency request.", "OK");
        }
    }

    private async void OnProviderTapped(object sender, TappedEventArgs e)
    {
        try
        {
            if (e.Parameter is Provider provider)
            {
                // The keys match the QueryProperty names on ProviderProfilePage; returnRoute lets
                // its Back button come back here.
                var navigationParameters = new Dictionary<string, object>
                {
                    { "id", provider.Q2 },
                    { "category", provider.Category },
                    { "returnRoute", "HomePage" }
                };

                await Shell.Current.GoToAsync("ProviderProfilePage", navigationParameters);
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "An error occurred while opening the provider profile. Please try again.", "OK");
        }
    }
}
