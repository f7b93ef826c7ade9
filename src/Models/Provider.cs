/*
 * Holds one provider record whose raw fields are the Q-named string and number properties, and
 * derives display text from them: address, location, rating variants, distance and a formatted
 * phone number. IsSaved, Distance and DistanceString raise PropertyChanged so bound views refresh.
 * A change to Distance also announces DistanceString. Setting DistanceString can fill in Distance
 * when none is set yet.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace minotec.Models
{
    public class Provider : INotifyPropertyChanged
    {
        private bool _isSaved;
        private double? _distance;
        private string _distanceString;

        public string Category { get; set; }
        public string Q2 { get; set; } // Provider ID
        /// <summary>
        /// Read-only alias of Q2, so it changes whenever Q2 is reassigned.
        /// </summary>
        public string Id => Q2;
        public string Q3 { get; set; } // Provider name
        public string Q4 { get; set; } // Street address
        public string Q5 { get; set; } // City
        public string Q1 { get; set; }
        public string Q6 { get; set; } // ZIP code
        public string Q16 { get; set; } // Rating
        public double? Q71 { get; set; }
        public double? Q72 { get; set; }
        public string Q7 { get; set; } // Phone number
        public string Q8 { get; set; }
        public List<string> AreasCovered { get; set; }

        public bool IsSaved
        {
            get => _isSaved;
            set
            {
                if (_isSaved != value)
                {
                    _isSaved = value;
                    OnPropertyChanged();
                }
            }
        }
        
        public double? Distance
        {
            get => _distance;
            set
            {
                // Nullable comparison, so assigning the same value, including null to null, raises
                // no events.
                if (_distance != value)
                {
                    _distance = value;
                    OnPropertyChanged();
                    // DistanceString is computed from Distance unless an explicit string was set,
                    // so listeners must be told it may have changed too.
                    OnPropertyChanged(nameof(DistanceString));
                }
            }
        }
        
        public string Name => Q3;
        /// <summary>
        /// Null parts interpolate as empty text, so missing parts leave the separators behind, e.g.
        /// only Q5 and Q6 set gives ", Springfield,  12345".
        /// </summary>
        public string Address => $"{Q4}, {Q5}, {Q1} {Q6}";
        public string Location => $"{Q5}, {Q1}";
        /// <summary>
        /// The category test is case-insensitive through ToLower, so "HomeHealth" matches, and a
        /// null Category gives false.
        /// </summary>
        public bool HasRating => Category?.ToLower() == "homehealth" && !string.IsNullOrEmpty(Q16) && Q16 != "N/A" && Q16 != "--";
        /// <summary>
        /// Repeats the HasRating test rather than calling it, so the two conditions must be edited
        /// together.
        /// </summary>
        public string Rating => Category?.ToLower() == "homehealth" && !string.IsNullOrEmpty(Q16) && Q16 != "N/A" && Q16 != "--" ? Q16 : "N/A";
        
        public string DistanceString
        {
            // Once an explicit string is stored, it wins over Distance. Without one, Distance 4.87
            // gives "4.9 miles", and a null Distance gives " miles".
            get => _distanceString ?? $"{Distance:F1} miles";
            set
            {
                if (_distanceString != value)
                {
                    _distanceString = value;
                    OnPropertyChanged();
                    
                    // Parse the distance string to set the Distance property if possible
                    if (Distance == null && !string.IsNullOrEmpty(value))
                    {
                        // Try to extract the numeric value from strings like "5.2 miles"
                        var distanceText = value.Replace(" miles", "");
                        // Parsing follows the current culture and only runs while Distance is
                        // null, e.g. "5.2 miles" becomes 5.2.
                        if (double.TryParse(distanceText, out double distanceValue))
                        {
                            // Goes through the Distance setter, which raises Distance and
                            // DistanceString change events in addition to the one above.
                            Distance = distanceValue;
                        }
                    }
                }
            }
        }

        public string ImageSource => "nurse_icon.jpg"; // default image
        public string DisplayRating => GetDisplayRating();

        /// <summary>
        /// Returns Q16 only when HasRating is true and otherwise "--", whereas Rating falls back to
        /// "N/A".
        /// </summary>
        public string GetDisplayRating(bool showAllRatings = false)
        {
            // Always show ratings for Home Health Care
            if (Category?.ToLower() == "homehealth" && HasRating)
            {
                return Q16;
            }
            return "--";
        }

        public string ProviderProfileRating
        {
            get
            {
                // Also treats the literal "Not Available" as missing, a value HasRating would
                // accept.
                if (Category?.ToLower() != "homehealth" || 
                    string.IsNullOrEmpty(Q16) || 
                    Q16 == "N/A" || 
                    Q16 == "--" ||
                    Q16 == "Not Available")
                {
                    return "Not Available";
                }
                return Q16;
            }
        }

        public string FormattedPhoneNumber
        {
            // Strips every non-digit, e.g. "+1 (555) 123-4567" becomes 11 digits starting with 1
            // and is shown as "(555) 123-4567". Any other digit count returns Q7 unchanged.
            get
            {
                if (string.IsNullOrWhiteSpace(Q7)) return "N/A";

                // Remove all non-numeric characters
                var phoneNumber = System.Text.RegularExpressions.Regex.Replace(Q7, @"\D", "");

                // Format based on length (US number standards)
                if (phoneNumber.Length == 10)
                    return $"({phoneNumber.Substring(0, 3)}) {phoneNumber.Substring(3, 3)}-{phoneNumber.Substring(6)}";
                else if (phoneNumber.Length == 11 && phoneNumber[0] == '1')
                    return $"({phoneNumber.Substring(1, 3)}) {phoneNumber.Substring(4, 3)}-{phoneNumber.Substring(7)}";
                
                return Q7; // Return original if format doesn't match
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so only the extra DistanceString
        /// notification passes a name explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
