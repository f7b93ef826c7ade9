namespace minotec.Views;

public class SignUpPage : ContentPage
{
}
