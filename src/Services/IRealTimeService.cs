/*
 * Contract for a real-time connection that raises agency request updates and can be initialized,
 * disconnected and reconnected.
 */
using System;
using System.Threading.Tasks;

namespace minotec.Services
{
    public interface IRealTimeService
    {
        Task InitializeAsync();
        event EventHandler<AgencyRequestUpdateEventArgs> OnAgencyRequestUpdate;
        void Disconnect();
        bool IsConnected { get; }
        Task ReconnectAsync();
    }
}
