/*
 * Shows a toggle drawn as a single icon-font label, with one glyph in red when IsSelected is true
 * and another in gray when it is false. A tap flips IsSelected, whose property-changed callback
 * redraws the label, and then raises HeartClicked with the new state.
 */
namespace minotec.Controls;

public class HeartButton : ContentView
{
    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(HeartButton), false, BindingMode.OneWay, propertyChanged: OnIsSelectedChanged);

    private readonly Label _heartIcon;

    public bool IsSelected
    {
        get { return (bool)GetValue(IsSelectedProperty); }
        set { SetValue(IsSelectedProperty, value); }
    }

    public HeartButton()
    {
        _heartIcon = new Label
        {
            FontFamily = "MaterialIcons",
            FontSize = 24,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            TextColor = Colors.Gray
        };

        // The callback does not fire for the default false value, so the initial glyph and color
        // are set explicitly.
        UpdateHeartDisplay();

        var tapGesture = new TapGestureRecognizer();
        tapGesture.Tapped += OnHeartTapped;
        _heartIcon.GestureRecognizers.Add(tapGesture);

        Content = _heartIcon;
    }

    private static void OnIsSelectedChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is HeartButton heartButton)
        {
            heartButton.UpdateHeartDisplay();
        }
    }

    private void UpdateHeartDisplay()
    {
        _heartIcon.Text = IsSelected ? "\ue87d" : "\ue87e";
        _heartIcon.TextColor = IsSelected ? Colors.Red : Colors.Gray;
    }
    private void OnHeartTapped(object sender, EventArgs e)
    {
        // The setter runs OnIsSelectedChanged synchronously, so the display is already updated
        // when HeartClicked handlers run.
        IsSelected = !IsSelected;
        HeartClicked?.Invoke(this, IsSelected);
    }

    public event EventHandler<bool> HeartClicked;
}
