using minotec.Services;

namespace minotec.Views;

public class SavedAgenciesPage : ContentPage
{
    public SavedAgenciesPage(IAgencyRequestService agencyRequestService, IRealTimeService realTimeService)
    {
    }
}
