/*
 * Provides a text box with a drop-down suggestion list, made of an Entry stacked above a
 * CollectionView that the constructor builds in code. Typing copies the entry's text into Text and
 * runs TextChangedCommand with the new text. It then shows the list only when the text is not
 * blank and Suggestions has items. Picking a row sets SelectedItem and Text, writes the value back
 * into the entry, hides the list and runs SelectionCommand.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace minotec.Controls;

public class AutoCompleteEntry : ContentView
{
    public static readonly BindableProperty TextProperty =
        BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoCompleteEntry), string.Empty, BindingMode.TwoWay);

    /// <summary>
    /// The propertyChanged callback runs only when a different collection is assigned, not when
    /// items are added to or removed from the current one. Such edits still reach the list rows
    /// through the bound ObservableCollection, but visibility is recomputed only on the next text
    /// change.
    /// </summary>
    public static readonly BindableProperty SuggestionsProperty =
        BindableProperty.Create(nameof(Suggestions), typeof(ObservableCollection<SuggestionItem>), typeof(AutoCompleteEntry),
            new ObservableCollection<SuggestionItem>(), BindingMode.TwoWay, propertyChanged: OnSuggestionsChanged);

    public static readonly BindableProperty SelectedItemProperty =
        BindableProperty.Create(nameof(SelectedItem), typeof(SuggestionItem), typeof(AutoCompleteEntry), null, BindingMode.TwoWay);

    public static readonly BindableProperty SelectionCommandProperty =
        BindableProperty.Create(nameof(SelectionCommand), typeof(ICommand), typeof(AutoCompleteEntry), null, BindingMode.OneWay);

    public static readonly BindableProperty TextChangedCommandProperty =
        BindableProperty.Create(nameof(TextChangedCommand), typeof(ICommand), typeof(AutoCompleteEntry), null, BindingMode.OneWay);

    public static readonly BindableProperty PlaceholderProperty =
        BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(AutoCompleteEntry), string.Empty, BindingMode.OneWay);

    public static readonly BindableProperty PlaceholderColorProperty =
        BindableProperty.Create(nameof(PlaceholderColor), typeof(Color), typeof(AutoCompleteEntry), Colors.Gray, BindingMode.OneWay);

    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AutoCompleteEntry), Colors.Black, BindingMode.OneWay);

    public string Placeholder
    {
        get { return (string)GetValue(PlaceholderProperty); }
        set { SetValue(PlaceholderProperty, value); }
    }

    public Color PlaceholderColor
    {
        get { return (Color)GetValue(PlaceholderColorProperty); }
        set { SetValue(PlaceholderColorProperty, value); }
    }

    public string Text
    {
        get { return (string)GetValue(TextProperty); }
        set { SetValue(TextProperty, value); }
    }

    public ObservableCollection<SuggestionItem> Suggestions
    {
        get { return (ObservableCollection<SuggestionItem>)GetValue(SuggestionsProperty); }
        set { SetValue(SuggestionsProperty, value); }
    }

    public SuggestionItem SelectedItem
    {
        get { return (SuggestionItem)GetValue(SelectedItemProperty); }
        set { SetValue(SelectedItemProperty, value); }
    }

    public ICommand SelectionCommand
    {
        get { return (ICommand)GetValue(SelectionCommandProperty); }
        set { SetValue(SelectionCommandProperty, value); }
    }
    public ICommand TextChangedCommand
    {
        get { return (ICommand)GetValue(TextChangedCommandProperty); }
        set { SetValue(TextChangedCommandProperty, value); }
    }

    public Color TextColor
    {
        get { return (Color)GetValue(TextColorProperty); }
        set { SetValue(TextColorProperty, value); }
    }
    /// <summary>
    /// Both child views are created once in the constructor, and the handlers below read and write
    /// them directly.
    /// </summary>
    private Entry _entry;
    private CollectionView _suggestionList;

    public AutoCompleteEntry()
    {
        _entry = new Entry
        {
            Placeholder = Placeholder,
            PlaceholderColor = PlaceholderColor,
            TextColor = Color.FromHex("#333333"),
            HorizontalOptions = LayoutOptions.Fill
        };
        _entry.TextChanged += OnEntryTextChanged;

        _suggestionList = new CollectionView
        {
            IsVisible = false,
            BackgroundColor = Colors.White,
            SelectionMode = SelectionMode.Single,
            HeightRequest = 150,
            ItemTemplate = new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                            new() { Width = new GridLength(1, GridUnitType.Star) },
                            new() { Width = GridLength.Auto }
                    },
                    Padding = 5
                };

                var valueLabel = new Label { VerticalOptions = LayoutOptions.Center, };
                // Each row shows the SuggestionItem's Value in the star-width column and its Type
                // right-aligned in the auto-width column.
                valueLabel.SetBinding(Label.TextProperty, "Value");
                // The binding's source is this control rather than the row item, so every
                // suggestion's value text follows the control's TextColor property.
                valueLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));

                // Set styling for the type label
                var typeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    FontSize = 12,
                    TextColor = Colors.Gray
                };
                typeLabel.SetBinding(Label.TextProperty, "Type");

                grid.Add(valueLabel, 0, 0);
                grid.Add(typeLabel, 1, 0);

                return grid;
            })
        };
        _suggestionList.SelectionChanged += OnSuggestionSelected;

        var stackLayout = new StackLayout();
        stackLayout.Children.Add(_entry);
        stackLayout.Children.Add(_suggestionList);

        Content = stackLayout;
        // A fresh collection gives each instance its own list instead of the shared default
        // object. The assignment also fires OnSuggestionsChanged, which sets ItemsSource, so
        // _suggestionList must already exist here.
        Suggestions = new ObservableCollection<SuggestionItem>();
    }

    private void OnEntryTextChanged(object sender, TextChangedEventArgs e)
    {
        // Text must be updated before UpdateSuggestionVisibility, which reads it. The command gets
        // the new text first, so a bound view model can refill Suggestions before visibility is
        // decided.
        Text = e.NewTextValue;
        TextChangedCommand?.Execute(e.NewTextValue);
        UpdateSuggestionVisibility();
    }

    private void OnSuggestionSelected(object sender, SelectionChangedEventArgs e)
    {
        // CurrentSelection is empty when the selection is cleared, and the pattern match skips
        // that case.
        if (e.CurrentSelection.FirstOrDefault() is SuggestionItem selectedItem)
        {
            SelectedItem = selectedItem;
            Text = selectedItem.Value;
            // When the value differs, writing the entry raises TextChanged, which re-enters
            // OnEntryTextChanged, runs TextChangedCommand and can show the list again.
            // CollapseSuggestions therefore has to come after this line.
            _entry.Text = selectedItem.Value;
            CollapseSuggestions();
            SelectionCommand?.Execute(selectedItem);
        }
    }

    public void CollapseSuggestions()
    {
        _suggestionList.IsVisible = false;
    }
    private static void OnSuggestionsChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ((AutoCompleteEntry)bindable).UpdateSuggestions();
    }

    private void UpdateSuggestions()
    {
        _suggestionList.ItemsSource = Suggestions;
        UpdateSuggestionVisibility();
    }

    private void UpdateSuggestionVisibility()
    {
        // For example, Text "ab" with three suggestions shows the list, while Text "  " or an
        // empty collection hides it. Suggestions must not be null here.
        bool shouldShow = !string.IsNullOrWhiteSpace(Text) && Suggestions.Count > 0;
        _suggestionList.IsVisible = shouldShow;
    }

    /// <summary>
    /// Holds the data for one list row: Value is displayed and copied into Text on selection, and
    /// Type is displayed as a small gray label beside it.
    /// </summary>
    public class SuggestionItem
    {
        public string Value { get; set; }
        public string Type { get; set; }
    }

}
