namespace minotec.Views;

public class ProviderProfilePage : ContentPage
{
}
