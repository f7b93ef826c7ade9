/*
 * Searches for care providers by the text in the search box, with address autocomplete and picker
 * filters for service type and star rating, and acts as its own binding context. A search turns
 * the picker display strings into API codes and sends one GET with the search text to the
 * providers endpoint. It maps each returned entry into a Provider, keeping a distance only for
 * some kinds of search text and normalising the rating field, then filters by rating again on the
 * client. The bound Providers collection, SearchText and the two selected filters are shared
 * between the commands, picker handlers and tap navigation. One HttpClient serves every request.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Web;
using minotec.Models;
using System.Net.Http.Json;
using Location = Microsoft.Maui.Devices.Sensors.Location;
using minotec.Views;
using System.Windows.Input;
using minotec.Controls;
using System.Text.Json;
using System.Net.Http.Headers;
using System.Linq;
using System;
using minotec.Tools;

namespace minotec.Views;

public partial class SearchPage : ContentPage, INotifyPropertyChanged
{
    private ObservableCollection<Provider> _providers;
    /// <summary>
    /// Created once in the constructor and reused by the provider search, the autocomplete and the
    /// zip code lookups.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Read once when the type is first used; endpoint paths are appended to it with no separator,
    /// so the configured value must end with the separator the API expects.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private ObservableCollection<AutoCompleteEntry.SuggestionItem> _addressSuggestions;
    private AutoCompleteEntry _addressEntry;
    /// <summary>
    /// Read at construction; FetchProviders reads the resource again on every search.
    /// </summary>
    private readonly string _googleMapsApiKey;

    /// <summary>
    /// Shape of one entry in the providers response; fields are matched to JSON names ignoring
    /// case, and distance may arrive either as a number or as text.
    /// </summary>
    public class ProviderData
    {
        public string? Category { get; set; }
        public string? Q2 { get; set; }  // Provider ID
        public string? Q3 { get; set; }
        public string? Q4 { get; set; }
        public string? Q5 { get; set; }
        public string? Q1 { get; set; }
        public string? Q6 { get; set; }
        public string? Q16 { get; set; } // Rating
        public double? Q71 { get; set; }
        public double? Q72 { get; set; }
        public double? Distance { get; set; }  // Distance in miles
        public string? DistanceString { get; set; }  // Formatted distance string
    }

    /// <summary>
    /// Top-level response object; when its Providers list is missing or null, FetchProviders
    /// returns an empty list.
    /// </summary>
    public class ProviderResponse
    {
        public List<ProviderData> Providers { get; set; }
    }

    /// <summary>
    /// Cleared and refilled in place on each search, so bindings keep the same collection instance.
    /// </summary>
    public ObservableCollection<Provider> Providers { get; set; }

    /// <summary>
    /// Notifies only when a different collection is assigned; OnTextChanged changes the contents in
    /// place and raises the notification itself.
    /// </summary>
    public ObservableCollection<AutoCompleteEntry.SuggestionItem> AddressSuggestions
    {
        get => _addressSuggestions;
        set
        {
            if (_addressSuggestions != value)
            {
                _addressSuggestions = value;
                OnPropertyChanged(nameof(AddressSuggestions));
            }
        }
    }

    public AutoCompleteEntry.SuggestionItem SelectedAddress { get; set; }
    public ICommand AddressSelectedCommand { get; set; }
    public ICommand SearchCommand { get; private set; }
    public ICommand TextChangedCommand { get; set; }

    private string _searchText;
    /// <summary>
    /// These initial display values match no arm in GetCategoryValue or GetRatingCondition, so both
    /// fall through to "all".
    /// </summary>
    private string _selectedServiceType = "Service Type (All)";
    private string _selectedStarRating = "Star Rating (All)";

    /// <summary>
    /// OnTextChanged compares its input against this value to tell whether a suggestion answer is
    /// still current.
    /// </summary>
    public string SearchText
    {
        get => _searchText;
        set
        {
            if (_searchText != value)
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }
    }

    public string SelectedServiceType
    {
        get => _selectedServiceType;
        set
        {
            if (_selectedServiceType != value)
            {
                _selectedServiceType = value;
                OnPropertyChanged(nameof(SelectedServiceType));
            }
        }
    }

    public string SelectedStarRating
    {
        get => _selectedStarRating;
        set
        {
            if (_selectedStarRating != value)
            {
                _selectedStarRating = value;
                OnPropertyChanged(nameof(SelectedStarRating));
            }
        }
    }

    /// <summary>
    /// InitializeComponent must run first so that the named elements (AddressEntry and the two
    /// pickers) exist before they are looked up and hooked. BindingContext is set after the
    /// collections and commands are created, so bindings resolve against populated properties.
    /// </summary>
    public SearchPage()
    {
        InitializeComponent();
        _httpClient = new HttpClient();

        // Get API key from string resource
        _googleMapsApiKey = GetGoogleMapsApiKey();

        Providers = new ObservableCollection<Provider>();
        AddressSuggestions = new ObservableCollection<AutoCompleteEntry.SuggestionItem>();
        AddressSelectedCommand = new Command<AutoCompleteEntry.SuggestionItem>(OnAddressSelected);

        _addressEntry = this.FindByName<AutoCompleteEntry>("AddressEntry");

        SearchCommand = new Command(async () => await PerformSearch());

        TextChangedCommand = new Command<string>(OnTextChanged);

        BindingContext = this;

        // Set up event handlers for pickers
        ServiceTypePicker.SelectedIndexChanged += OnServiceTypeSelected;
        StarRatingPicker.SelectedIndexChanged += OnStarRatingSelected;
    }

    /// <summary>
    /// Reads the key from the Android string resources; a null resource set or any exception gives
    /// an empty string, which FetchProviders reports as a missing key.
    /// </summary>
    private string GetGoogleMapsApiKey()
    {
        try
        {
            // Get the API key from the string resource
            return Android.App.Application.Context.Resources?.GetString(Resource.String.google_maps_api_key) ?? "";
        }
        catch (Exception ex)
        {
            return "";
        }
    }

    /// <summary>
    /// Non-string picker items are ignored, and the previous selection stays in effect.
    /// </summary>
    private void OnServiceTypeSelected(object sender, EventArgs e)
    {
        if (ServiceTypePicker.SelectedItem is string selectedService)
        {
            SelectedServiceType = selectedService;
        }
    }

    private void OnStarRatingSelected(object sender, EventArgs e)
    {
        if (StarRatingPicker.SelectedItem is string selectedRating)
        {
            SelectedStarRating = selectedRating;
        }
    }

    /// <summary>
    /// Matches case-insensitively, e.g. "Home Health" becomes "homehealth"; any other text,
    /// including the initial placeholder, becomes "all".
    /// </summary>
    private string GetCategoryValue(string selectedServiceType)
    {
        return selectedServiceType.ToLower() switch
        {
            "home health" => "homehealth",
            "snf/rehab" => "snfrehab",
            "nursing home" => "nursinghome",
            "hospice" => "hospice",
            _ => "all"
        };
    }

    /// <summary>
    /// Collapses suggestions, validates, clears old results, fetches, then adds only providers that
    /// pass the rating filter. IsBusy is reset in finally, even on the early return. If every
    /// fetched provider is filtered out, the list stays empty and no alert is shown.
    /// </summary>
    private async Task PerformSearch()
    {
        try
        {
            // Always hide the address suggestions when search is performed
            _addressEntry.CollapseSuggestions();

            if (string.IsNullOrWhiteSpace(SearchText))
            {
                await DisplayAlert("Error", "Please enter a search term.", "OK");
                return;
            }

            IsBusy = true;
            Providers.Clear();

            // Convert display values to API expected values
            string category = GetCategoryValue(SelectedServiceType);
            // The same condition code is sent to the API and reused for the client-side filter
            // below.
            string starRating = GetRatingCondition(SelectedStarRating);

            // Fetch providers with the specified criteria
            var providerList = await FetchProviders(SearchText, category, starRating);

            // A null list makes this lifted comparison false, and the else-if below skips it,
            // because FetchProviders already showed an error.
            if (providerList?.Count > 0)
            {
                foreach (var provider in providerList)
                {
                    // Apply star rating filter
                    if (ShouldIncludeProvider(provider, starRating))
                    {
                        Providers.Add(provider);
                    }
                }
            }
            else if (providerList != null)
            {
                await DisplayAlert("No Results", "No providers found matching your search criteria.", "OK");
            }
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"An unexpected error occurred: {ex.Message}", "OK");
        }
        finally
        {
            IsBusy = false;
        }
    }

    /// <summary>
    /// Maps a provider to include or exclude from its rating text. For example "3.5" under "2to3"
    /// passes (2.0 ≤ 3.5 &lt; 4.0), "5" passes "4to5" because the upper bound is inclusive, and
    /// "1.9" passes "0to1". Any unparseable value or unknown condition excludes the provider.
    /// FetchProviders sets non-home-health ratings to "--", so those providers pass only "all" and
    /// "unrated". Parsing uses the current culture.
    /// </summary>
    private bool ShouldIncludeProvider(Provider provider, string ratingCondition)
    {
        // If no rating filter applied (All), include all providers
        if (ratingCondition == "all")
            return true;

        // Special case for "--" (unrated)
        if (ratingCondition == "unrated")
            return string.IsNullOrEmpty(provider.Q16) || provider.Q16 == "N/A" ||
                   provider.Q16 == "--" || provider.Q16 == "Not Available";

        // Try to parse the rating
        if (!string.IsNullOrEmpty(provider.Q16) &&
            provider.Q16 != "N/A" &&
            provider.Q16 != "--" &&
            provider.Q16 != "Not Available" &&
            double.TryParse(provider.Q16, out double rating))
        {
            // Apply rating filter based on our condition
            return ratingCondition switch
            {
                "4to5" => rating >= 4.0 && rating <= 5.0,
                "2to3" => rating >= 2.0 && rating < 4.0,
                "0to1" => rating >= 0.0 && rating < 2.0,
                _ => false
            };
        }

        // If rating can't be parsed and we're filtering by a specific rating, exclude it
        return false;
    }

    /// <summary>
    /// Returns an empty list on invalid input, a missing key, a non-success status or a response
    /// without providers. Returns null only after an exception, and in that case it has already
    /// shown an alert.
    /// </summary>
    private async Task<List<Provider>> FetchProviders(string searchText, string category, string starRating)
    {
        try
        {
            // Validate input
            if (string.IsNullOrWhiteSpace(searchText))
            {
                await DisplayAlert("Error", "Please enter a valid search term.", "OK");
                return new List<Provider>();
            }

            // Get Google Maps API key
            string googleMapsApiKey = GetGoogleMapsApiKey();
            if (string.IsNullOrEmpty(googleMapsApiKey))
            {
                await DisplayAlert("Error", "Google Maps API key is missing", "OK");
                return new List<Provider>();
            }

            // Construct the request URL
            string requestUrl = $"{ApiBaseUrl}providers?" +
                $"category={category}" +
                $"&zipcodes={Uri.EscapeDataString(searchText)}" +
                $"&starRating={Uri.EscapeDataString(starRating)}";

            // Send the request with API key in headers
            var request = new HttpRequestMessage(HttpMethod.Get, requestUrl);
            // The key travels in a request header, not in the query string; the category is left
            // unescaped because it comes from the fixed mapping in GetCategoryValue.
            request.Headers.Add("X-Google-Maps-API-Key", googleMapsApiKey);

            using HttpResponseMessage response = await _httpClient.SendAsync(request);

            // Check for successful response
            if (response.IsSuccessStatusCode)
            {
                var responseContent = await response.Content.ReadAsStringAsync();

                // Deserialize with case-insensitive property matching
                var jsonOptions = new JsonSerializerOptions
                {
                    PropertyNameCaseInsensitive = true
                };

                var providerResponse = JsonSerializer.Deserialize<ProviderResponse>(responseContent, jsonOptions);

                if (providerResponse?.Providers != null)
                {
                    var providers = new List<Provider>();
                    // Distance is kept only for text that is all digits (e.g. "60614") or has no
                    // digits and no apostrophe (e.g. "Springfield"). Mixed text such as "12 Main
                    // St" or "O'Fallon" drops every distance.
                    bool hasLocationFilter = searchText.All(c => char.IsDigit(c)) ||
                                          (!searchText.Any(c => char.IsDigit(c)) && !searchText.Contains("'"));

                    foreach (var providerData in providerResponse.Providers)
                    {
                        var provider = new Provider
                        {
                            Category = providerData.Category,
                            Q2 = providerData.Q2,
                            Q3 = providerData.Q3,
                            Q4 = providerData.Q4,
                            Q5 = providerData.Q5,
                            Q1 = providerData.Q1,
                            Q6 = providerData.Q6,
                            Q71 = providerData.Q71,
                            Q72 = providerData.Q72
                        };

                        // Process distance information
                        if (hasLocationFilter)
                        {
                            // First try to use the pre-calculated distance from API
                            if (providerData.Distance.HasValue)
                            {
                                provider.Distance = providerData.Distance;
                            }
                            // If no pre-calculated distance, try to parse from the string
                            else if (!string.IsNullOrEmpty(providerData.DistanceString) &&
                                    double.TryParse(providerData.DistanceString.Replace(" miles", ""), out double distanceValue))
                            {
                                // Text like "3.2 miles" becomes 3.2; any other format fails to
                                // parse and leaves Distance unset.
                                provider.Distance = distanceValue;
                            }
                        }
                        else
                        {
                            provider.Distance = null;
                        }

                        // Ratings apply to home health providers only
                        if (provider.Category?.ToLower() == "homehealth")
                        {
                            provider.Q16 = providerData.Q16;
                            // Ensure we have a non-null value even if API returned null
                            if (string.IsNullOrEmpty(provider.Q16) || provider.Q16 == "N/A" || provider.Q16 == "Not Available")
                            {
                                provider.Q16 = "--";
                            }
                        }
                        else
                        {
                            provider.Q16 = "--";
                        }

                        providers.Add(provider);
                    }
                    return providers;
                }
            }

            // A non-success status is not reported to the user; the caller then shows its "No
            // Results" alert.
            return new List<Provider>();
        }
        catch (Exception ex)
        {
            await DisplayAlert("Error", $"An unexpected error occurred: {ex.Message}", "OK");
            // Null, not an empty list, so the caller does not also report no results.
            return null;
        }
    }

    /// <summary>
    /// PerformSearch catches its own exceptions, so this async void handler does not let failures
    /// escape to the UI thread.
    /// </summary>
    private async void OnPerformSearchClicked(object sender, EventArgs e)
    {
        await PerformSearch();
    }

    /// <summary>
    /// Replaces the search box text with the chosen suggestion's Value.
    /// </summary>
    private void OnAddressSelected(AutoCompleteEntry.SuggestionItem address)
    {
        // Update the search text with the selected address value
        SearchText = address.Value;
    }

    /// <summary>
    /// Empty or whitespace text clears suggestions at once, with no request. Otherwise the answer
    /// is applied only if SearchText still equals the text it was requested for. For example, when
    /// "12" was typed and then "123", the answer for "12" is discarded.
    /// </summary>
    private async void OnTextChanged(string newText)
    {
        if (string.IsNullOrWhiteSpace(newText))
        {
            AddressSuggestions.Clear();
            return;
        }

        var suggestions = await GetAddressSuggestions(newText);
        // An answer for text the user has typed past is dropped; a later request fills the list.
        if (newText != SearchText) return;
        AddressSuggestions.Clear();
        foreach (var suggestion in suggestions)
        {
            AddressSuggestions.Add(suggestion);
        }
        // Needed because the collection instance is unchanged, so the AddressSuggestions setter
        // would not notify.
        OnPropertyChanged(nameof(AddressSuggestions));
    }

    /// <summary>
    /// Queries a different route form ("api/search" with type=zipcode) and has no exception
    /// handling, so network or JSON errors reach the caller; a non-success status gives an empty
    /// list.
    /// </summary>
    private async Task<List<string>> GetZipCodes(string searchText)
    {
        string apiUrl = $"{ApiBaseUrl}api/search?query={Uri.EscapeDataString(searchText)}&type=zipcode";

        HttpResponseMessage response = await _httpClient.GetAsync(apiUrl);
        if (response.IsSuccessStatusCode)
        {
            string responseBody = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<List<string>>(responseBody);
        }

        return new List<string>();
    }

    /// <summary>
    /// Any exception or non-success status gives an empty list, so typing never shows an error
    /// alert.
    /// </summary>
    private async Task<List<AutoCompleteEntry.SuggestionItem>> GetAddressSuggestions(string input)
    {
        try
        {
            string url = $"{ApiBaseUrl}address-suggestions?input={Uri.EscapeDataString(input)}";
            HttpResponseMessage response = await _httpClient.GetAsync(url);

            if (response.IsSuccessStatusCode)
            {
                string responseBody = await response.Content.ReadAsStringAsync();
                return JsonSerializer.Deserialize<List<AutoCompleteEntry.SuggestionItem>>(
                    responseBody,
                    new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            }
        }
        catch (Exception)
        {
        }
        return new List<AutoCompleteEntry.SuggestionItem>();
    }

    /// <summary>
    /// With no argument, the calling member's name is used as the property name.
    /// </summary>
    protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

public event PropertyChangedEventHandler PropertyChanged;


    /// <summary>
    /// The tap parameter is the provider ID string and is looked up in the current results by Q2.
    /// An unknown ID or a non-string parameter does nothing. Navigation passes the ID, the resolved
    /// category and "SearchPage" as returnRoute to the relative ProviderProfilePage route.
    /// </summary>
    private async void OnProviderTapped(object sender, TappedEventArgs e)
    {
        try
        {
            var providerId = e.Parameter as string;

            if (providerId != null)
            {
                // Find the provider to get its type/category
                var provider = Providers.FirstOrDefault(p => p.Q2 == providerId);
                if (provider != null)
                {
                    // Set the category value based on provider data
                    string category = GetProviderCategory(provider);
                    
                    var navigationParameters = new Dictionary<string, object>
                    {
                        { "id", providerId },
                        { "category", category },
                        { "returnRoute", "SearchPage" }
                    };
                    
                    await Shell.Current.GoToAsync("ProviderProfilePage", navigationParameters);
                }
            }
        }
        catch (Exception ex)
        {
            Debug.WriteLine($"Navigation error: {ex.Message}");
            await DisplayAlert("Error", "An error occurred while opening the provider profile. Please try again.", "OK");
        }
    }

    /// <summary>
    /// Matches the exact picker strings, including the star glyph and spacing, with no case
    /// folding; unmatched text becomes "all".
    /// </summary>
    private string GetRatingCondition(string starRating)
    {
        return starRating switch
        {
            "★ All" => "all",
            "★ 4 - 5" => "4to5",
            "★ 2 - 3" => "2to3",
            "★ 0 - 1" => "0to1",
            "★ --" => "unrated",
            _ => "all"
        };
    }

    /// <summary>
    /// Returns the lower-cased category when present. Otherwise, because FetchProviders always
    /// fills Q16, a searched provider with no category resolves to "homehealth" rather than
    /// "unknown".
    /// </summary>
    private string GetProviderCategory(Provider provider)
    {
        // If category is explicitly set, use it
        if (!string.IsNullOrEmpty(provider.Category))
        {
            return provider.Category.ToLower();
        }

        // If rating exists, it's likely a Home Health provider
        if (!string.IsNullOrEmpty(provider.Q16))
        {
            return "homehealth";
        }

        // Default to "unknown" if we can't determine the category
        return "unknown";
    }

    /// <summary>
    /// Same mapping as GetCategoryValue, except that unmatched text becomes "homehealth" instead of
    /// "all".
    /// </summary>
    private string GetCategoryFromSelectedServiceType()
    {
        return SelectedServiceType.ToLower() switch
        {
            "home health" => "homehealth",
            "snf/rehab" => "snfrehab",
            "nursing home" => "nursinghome",
            "hospice" => "hospice",
            _ => "homehealth"
        };
    }

    /// <summary>
    /// The "//" prefix navigates to an absolute shell route instead of pushing onto the current
    /// stack.
    /// </summary>
    private async void OnHomeClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//HomePage");
    }

    /// <summary>
    /// Completes at once, so tapping Search while on this page changes nothing.
    /// </summary>
    private async void OnSearchClicked(object sender, EventArgs e)
    {
        // Already on search page, do nothing or refresh
        await Task.CompletedTask;
    }

    private async void OnProfileClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//ProfilePage");
    }

    private async void OnVisitsClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//VisitsPage");
    }

    private async void OnQuestionClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//QuestionPage");
    }
}
