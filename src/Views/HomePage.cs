namespace minotec.Views;

public class HomePage : ContentPage
{
}
