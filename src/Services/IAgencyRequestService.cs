/*
 * Contract for agency requests keyed by string ids: it lists saved agencies and pending requests,
 * adds or removes single entries, and submits a batch of ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using minotec.Models;

namespace minotec.Services
{
    public interface IAgencyRequestService
    {
        Task<List<SavedAgency>> GetSavedAgencies();
        Task<List<AgencyRequest>> GetPendingRequests();
        Task AddPendingRequest(string agencyId);
        Task RemovePendingRequest(string agencyId);
        Task RemoveSavedAgency(string agencyId);
        Task SubmitPendingRequests(List<string> agencyIds);
    }
}
