/*
 * Builds its layout from XAML and holds no logic of its own.
 */
namespace minotec.Views;

public partial class LoadingPage : ContentPage
{
    public LoadingPage()
    {
        InitializeComponent();
    }
}
