/*
 * Plain data shapes for tap and visit information. TapsResponse is the JSON root whose "taps"
 * array becomes a list of TapData records, with each property bound by System.Text.Json to the key
 * named in its attribute. VisitModel holds one display entry with a status colour. VisitPair joins
 * one employee's tap-in and tap-out times and derives a display name and a formatted phone number.
 */
using MySqlX.XDevAPI.Relational;
using SocketIOClient;
using System.Text.Json;
using System.Text.Json.Serialization;
using minotec.Models;
using minotec.Services;
using Color = Microsoft.Maui.Graphics.Color;

namespace minotec.Views
{
    /// <summary>
    /// If the JSON has no "taps" key, Taps is left null rather than an empty list.
    /// </summary>
    public class TapsResponse
    {
        [JsonPropertyName("taps")]
        public List<TapData> Taps { get; set; }
    }
    public class TapData
    {
        [JsonPropertyName("date")]
        public string Date { get; set; }

        [JsonPropertyName("time")]
        public string Time { get; set; }

        [JsonPropertyName("employeeId")]
        public string EmployeeId { get; set; }

        [JsonPropertyName("clientId")]
        public string ClientId { get; set; }

        [JsonPropertyName("employeePhone")]
        public string EmployeePhone { get; set; }

        [JsonPropertyName("employeeFirstName")]
        public string EmployeeFirstName { get; set; }

        [JsonPropertyName("employeeLastName")]
        public string EmployeeLastName { get; set; }

        [JsonPropertyName("clientFirstName")]
        public string ClientFirstName { get; set; }

        [JsonPropertyName("clientLastName")]
        public string ClientLastName { get; set; }

        [JsonPropertyName("clientPhone")]
        public string ClientPhone { get; set; }

        [JsonPropertyName("orgId")]
        public string OrgId { get; set; }

        /// <summary>
        /// A missing "isTapOut" key leaves this false.
        /// </summary>
        [JsonPropertyName("isTapOut")]
        public bool IsTapOut { get; set; }
        /// <summary>
        /// This key is snake_case, unlike the camelCase keys above, so the attribute is what binds
        /// it.
        /// </summary>
        [JsonPropertyName("tag_id")]
        public string TagId { get; set; }
    }
    public class VisitModel
    {
        public string ProviderName { get; set; }
        public DateTime Timestamp { get; set; }
        public string ProfileImage { get; set; }
        public Color StatusColor { get; set; }
        public bool IsTapIn { get; set; }
        public string EmployeeId { get; set; }

    }
    public class VisitPair
    {
        public string EmployeeId { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        public string EmployeePhone { get; set; }
        public DateTime TapInTime { get; set; }
        /// <summary>
        /// If this is never set, it stays at DateTime.MinValue.
        /// </summary>
        public DateTime TapOutTime { get; set; }
        public string OrgId { get; set; }
        public bool IsValidTag { get; set; }
        public string TagId { get; set; }
        public int VisitDuration { get; set; }

        /// <summary>
        /// Null name parts become empty text, so a null last name with first name "Ann" gives "Ann
        /// " with a trailing space.
        /// </summary>
        public string EmployeeName => $"{EmployeeFirstName} {EmployeeLastName}";
        /// <summary>
        /// Only digits are kept before counting. "555.123.4567" becomes "(555) 123-4567", while "+1
        /// 555 123 4567" has eleven digits and comes back unchanged.
        /// </summary>
        public string FormattedPhone
        {
            get
            {
                if (string.IsNullOrEmpty(EmployeePhone))
                    return "";

                // Remove any non-digit characters
                var digits = new string(EmployeePhone.Where(char.IsDigit).ToArray());

                // Check if we have a valid 10-digit number
                if (digits.Length != 10)
                    return EmployeePhone; // Return original if not 10 digits

                // Format as (XXX) XXX-XXXX
                return $"({digits.Substring(0, 3)}) {digits.Substring(3, 3)}-{digits.Substring(6)}";
            }
        }
    }
}
