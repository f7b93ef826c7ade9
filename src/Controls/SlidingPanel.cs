/*
 * Declares two bindable properties, IsExpanded (default false) and PanelHeight (default -1.0),
 * both two-way by default so bound sources receive values the panel sets; nothing here reacts to
 * either value.
 */
using Microsoft.Maui.Controls;

namespace minotec.Controls
{
    public class SlidingPanel : ContentView
    {
        public static readonly BindableProperty IsExpandedProperty = BindableProperty.Create(
            nameof(IsExpanded),
            typeof(bool),
            typeof(SlidingPanel),
            false,
            BindingMode.TwoWay);

        public static readonly BindableProperty PanelHeightProperty = BindableProperty.Create(
            nameof(PanelHeight),
            typeof(double),
            typeof(SlidingPanel),
            -1.0,
            BindingMode.TwoWay);

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public double PanelHeight
        {
            get => (double)GetValue(PanelHeightProperty);
            set => SetValue(PanelHeightProperty, value);
        }
    }
}
