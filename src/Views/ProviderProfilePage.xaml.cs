/*
 * Shows one provider's profile. Shell sets ProviderId, Category and ReturnRoute from the query,
 * and each appearance loads the provider by id and category into the binding context. Back
 * navigates to the absolute route the page came from.
 */
using minotec.Services;

namespace minotec.Views;

[QueryProperty(nameof(ProviderId), "id")]
[QueryProperty(nameof(Category), "category")]
[QueryProperty(nameof(ReturnRoute), "returnRoute")]
public partial class ProviderProfilePage : ContentPage
{
    private readonly IProviderService _providerService;

    public string ProviderId { get; set; }
    public string Category { get; set; }
    public string ReturnRoute { get; set; }

    public ProviderProfilePage()
    {
        InitializeComponent();
        _providerService = ServiceLocator.GetService<IProviderService>();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        try
        {
            BindingContext = await _providerService.GetProviderByIdAsync(ProviderId, Category);
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to load the provider profile.", "OK");
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        try
        {
            // ReturnRoute is used without a leading "//", so callers pass a bare route name such
            // as "HomePage".
            await Shell.Current.GoToAsync($"//{ReturnRoute}");
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", "Unable to go back.", "OK");
        }
    }
}
