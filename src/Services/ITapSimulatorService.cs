/*
 * Contract for recording and simulating taps: RecordTap takes client, provider, location, notes
 * and tap type details and returns a TapResponse, and taps are loaded into the history by tag id.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using minotec.Models;

namespace minotec.Services
{
    public interface ITapSimulatorService
    {
        /// <summary>
        /// As an ObservableCollection, it notifies bound views when items are added or removed.
        /// </summary>
        ObservableCollection<TapEvent> TapHistory { get; }
        event EventHandler<TapEvent> OnTapReceived;
        Task<TapResponse> RecordTap(string clientId, string clientFirstName, string clientLastName, string clientPhone, string providerId, string providerName, string location, string notes, string tapType);
        Task LoadTapHistory(string tagId);
        void ClearHistory();
        Task SimulateTap(string providerId, string providerName, string location, string tagId);
    }
}
