namespace minotec.Views;

public class GeocodePage : ContentPage
{
}
