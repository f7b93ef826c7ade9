using System;
using System.Collections.Generic;

namespace minotec.Models
{
    /// <summary>One tap at a client's tag, as recorded or as "taps/{tagId}" returns it.</summary>
    public class TapEvent
    {
        public string TagId { get; set; }
        public string ProviderId { get; set; }
        public string ProviderName { get; set; }
        public string Location { get; set; }
        public string Notes { get; set; }
        public DateTime Timestamp { get; set; }
        public string TapType { get; set; }
        public string ClientId { get; set; }
        public string ClientFirstName { get; set; }
        public string ClientLastName { get; set; }
        public string ClientPhone { get; set; }
    }

    /// <summary>The server's answer to a recorded tap.</summary>
    public class TapResponse
    {
        public string TapType { get; set; }
    }

    /// <summary>The taps at one tag.</summary>
    public class TapsResponse
    {
        public List<TapEvent> Taps { get; set; }
    }
}
