namespace minotec.Views;

public class LoadingPage : ContentPage
{
}
