/*
 * Holds the Home page's provider list and the search text, selected category and result count
 * bound to it. Search commands only raise SearchRequested. Other code fetches the data and hands
 * it back through UpdateProviders, which stores it per category, so SwitchToCategory can show it
 * again without another search. Sorting reorders the list in place. For the homehealth category, a
 * numeric sort uses the Q16 rating instead of the key selector it is given.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using minotec.Models;
using minotec.Services;
using minotec.Tools;
using System.Text.Json;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using System.Collections.Generic;

namespace minotec.ViewModels
{
    /// <summary>
    /// ViewModel for the Home page, handling health provider search and display functionality
    /// Manages the display and sorting of health providers including agencies and facilities
    /// Caches search results per category
    /// Implements property change notifications for MVVM data binding
    /// </summary>
    public class HomeViewModel : BaseViewModel
    {
        private ObservableCollection<Provider> _providers;
        private string _searchText;
        private string _providerCount;
        private string _selectedCategory;
        private string _displayedCategoryLabel;
        private bool _isBusy;
        private string _lastSearchText;

        // Single event for search requests
        public event EventHandler<string> SearchRequested;

        /// <summary>
        /// Assigning a new collection also recomputes ProviderCount. Changes made inside the
        /// collection do not, so the methods below call UpdateProviderCount themselves.
        /// </summary>
        public ObservableCollection<Provider> Providers
        {
            get => _providers;
            set
            {
                _providers = value;
                OnPropertyChanged(nameof(Providers));
                UpdateProviderCount();
            }
        }

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
            }
        }

        public string ProviderCount
        {
            get => _providerCount;
            set
            {
                _providerCount = value;
                OnPropertyChanged(nameof(ProviderCount));
            }
        }

        public string SelectedCategory
        {
            get => _selectedCategory;
            set
            {
                _selectedCategory = value;
                OnPropertyChanged(nameof(SelectedCategory));
            }
        }

        public string DisplayedCategoryLabel
        {
            get => _displayedCategoryLabel;
            set
            {
                _displayedCategoryLabel = value;
                OnPropertyChanged(nameof(DisplayedCategoryLabel));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        // Commands

        public ICommand SearchCommand { get; }
        public ICommand CheckAuthCommand { get; }

        /// <summary>
        /// The cache is keyed by category name and holds the same list objects passed to
        /// UpdateProviders, not copies. It lasts until ClearCache.
        /// </summary>
        private Dictionary<string, List<Provider>> _categoryCache = new Dictionary<string, List<Provider>>();

        public HomeViewModel(IAuthenticationService authService = null)
            : base(authService)
        {
            // Setting the collection through the property initializes ProviderCount to "0
            // Results".
            Providers = new ObservableCollection<Provider>();
            
            // Setup commands
            SearchCommand = new Command<string>(OnSearchCommandExecuted);
        }

        public void SwitchToCategory(string category, string categoryLabel)
        {
            // The call does nothing for a category that was never cached. The current list and
            // label stay as they are.
            if (_categoryCache.TryGetValue(category, out var cachedResults))
            {
                // The existing collection is refilled rather than replaced, so views bound to
                // Providers keep the same instance.
                Providers.Clear();
                foreach (var provider in cachedResults)
                    Providers.Add(provider);

                UpdateProviderCount();
                DisplayedCategoryLabel = categoryLabel;
            }
        }

        public bool HasCachedResults(string category)
        {
            return _categoryCache.ContainsKey(category);
        }

        public List<Provider> GetCachedProviders(string category)
        {
            return _categoryCache.TryGetValue(category, out var cached) ? cached : null;
        }



        private async Task CheckAuthentication()
        {
            if (!_authService.IsAuthenticated || !await _authService.ValidateToken())
            {
                await Shell.Current.GoToAsync("//SignInPage");
            }
        }

        private async void OnSearchCommandExecuted(string searchText)
        {
            // Empty or whitespace-only text raises no event.
            if (string.IsNullOrWhiteSpace(searchText))
                return;
                
            // Only raise the event, don't handle location here
            SearchRequested?.Invoke(this, searchText);
        }

        public void UpdateProviders(List<Provider> newProviders, string categoryLabel)
        {
            // Cache the results
            _categoryCache[SelectedCategory] = newProviders;
            _lastSearchText = SearchText;

            // Update UI
            Providers.Clear();
            foreach (var provider in newProviders)
            {
                if (provider.Distance == null && !string.IsNullOrEmpty(provider.DistanceString))
                {
                    // A missing Distance is filled from text such as "3.2 miles", which gives 3.2.
                    // The provider objects are changed in place, so the cached list also sees the
                    // new value.
                    if (double.TryParse(provider.DistanceString.Replace(" miles", ""), out double distanceValue))
                    {
                        provider.Distance = distanceValue;
                    }
                }
                
                Providers.Add(provider);
            }
            UpdateProviderCount();
            DisplayedCategoryLabel = categoryLabel;
        }

        private void UpdateProviderCount()
        {
            // The label is the item count followed by "Results", for example "12 Results".
            ProviderCount = $"{Providers.Count} Results";
        }

        public void SortProviders<T>(Func<Provider, T> keySelector, bool descending = false)
        {
            // Special handling for Quality Rating in Home Health category
            IOrderedEnumerable<Provider> sortedList;
            
            // When the key is a double and the category is "homehealth" in any case, the given
            // keySelector is ignored and the Q16 rating is used. SelectedCategory must not be null
            // here.
            if (typeof(T) == typeof(double) && SelectedCategory.ToLower() == "homehealth")
            {
                // Use custom sorting for home health quality ratings
                if (descending)
                    sortedList = Providers.OrderByDescending(p => ParseRating(p.Q16));
                else
                    sortedList = Providers.OrderBy(p => ParseRating(p.Q16));
            }
            else
            {
                // Standard sorting for other categories and criteria
                if (descending)
                    sortedList = Providers.OrderByDescending(keySelector);
                else
                    sortedList = Providers.OrderBy(keySelector);
            }

            // Rebuild the ObservableCollection
            var sorted = sortedList.ToList();
            Providers.Clear();
            foreach (var provider in sorted)
                Providers.Add(provider);
        }

        // Helper method to extract numeric rating for sorting
        private double ParseRating(string rating)
        {
            // Text that does not parse as a number, including null, ranks as 0. It sorts first
            // when ascending and last when descending, so "4.5" comes after it in an ascending
            // sort.
            if (double.TryParse(rating, out double result))
                return result;
            return 0; // Default value for invalid ratings
        }

        public void ClearCache()
        {
            // After this, SwitchToCategory does nothing and HasCachedResults returns false until
            // UpdateProviders fills the cache again.
            _categoryCache.Clear();
            _lastSearchText = null;
        }
    }
}
