/*
 * Lists the user's saved agencies and pending agency requests. Both lists are reloaded from the
 * request service when the page appears, after each remove or submit, and whenever the real-time
 * service reports a request update. The update handler is attached on appearing and detached on
 * disappearing, so live updates reach the page only while it is shown. Submit sends the agency ids
 * of the pending list as last loaded.
 */
using minotec.Models;
using minotec.Services;

namespace minotec.Views;

public partial class SavedAgenciesPage : ContentPage
{
    private readonly IAgencyRequestService _agencyRequestService;
    private readonly IRealTimeService _realTimeService;
    /// <summary>
    /// Kept from the last load so that Submit sends the requests shown on screen; it starts empty,
    /// so a submit before the first load sends an empty list.
    /// </summary>
    private List<AgencyRequest> _pendingRequests = new();

    public SavedAgenciesPage(IAgencyRequestService agencyRequestService, IRealTimeService realTimeService)
    {
        InitializeComponent();
        _agencyRequestService = agencyRequestService;
        _realTimeService = realTimeService;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // Subscribed before the first load and before the connection starts, so no update in
        // between is missed; the matching unsubscribe in OnDisappearing keeps repeated appearances
        // from stacking handlers.
        _realTimeService.OnAgencyRequestUpdate += OnAgencyRequestUpdate;
        await LoadAgencies();

        try
        {
            await _realTimeService.InitializeAsync();
        }
        catch (Exception)
        {
            // Without the live connection the lists still load after each change made here.
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _realTimeService.OnAgencyRequestUpdate -= OnAgencyRequestUpdate;
    }

    private async void OnAgencyRequestUpdate(object sender, AgencyRequestUpdateEventArgs e)
    {
        await LoadAgencies();
    }

    private async Task LoadAgencies()
    {
        try
        {
            // The lists are fetched one after the other; if the pending fetch fails, the saved
            // list has already been replaced and the old pending list stays.
            SavedCollection.ItemsSource = await _agencyRequestService.GetSavedAgencies();
            _pendingRequests = await _agencyRequestService.GetPendingRequests();
            PendingCollection.ItemsSource = _pendingRequests;
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to load agencies", "OK");
        }
    }

    private async void OnRemoveSavedClicked(object sender, EventArgs e)
    {
        try
        {
            var agency = (SavedAgency)((Button)sender).BindingContext;
            await _agencyRequestService.RemoveSavedAgency(agency.AgencyId);
            await LoadAgencies();
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to remove agency", "OK");
        }
    }

    private async void OnRemovePendingClicked(object sender, EventArgs e)
    {
        try
        {
            var request = (AgencyRequest)((Button)sender).BindingContext;
            await _agencyRequestService.RemovePendingRequest(request.AgencyId);
            await LoadAgencies();
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to remove request", "OK");
        }
    }

    private async void OnSubmitClicked(object sender, EventArgs e)
    {
        try
        {
            await _agencyRequestService.SubmitPendingRequests(_pendingRequests.Select(r => r.AgencyId).ToList());
            await LoadAgencies();
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to submit requests", "OK");
        }
    }

    private async void OnBackClicked(object sender, EventArgs e)
    {
        try
        {
            // Both settings pages open this page; Back returns to the one for the signed-in role.
            await Shell.Current.GoToAsync(ServiceLocator.AuthService.CurrentRole == UserRole.Employee ? "//EmployeeSettingsPage" : "//SettingsPage");
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to navigate back", "OK");
        }
    }
}
