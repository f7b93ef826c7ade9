using System.Collections.Generic;

namespace minotec.Models
{
    /// <summary>A user's visits, as "user-taps/{userId}" returns them: each a tap in and its tap out.</summary>
    public class VisitsResponse
    {
        public List<Visit> Visits { get; set; }
    }

    public class Visit
    {
        public string Date { get; set; }
        public string Time { get; set; }
        public string EndTime { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
        public string EmployeePhone { get; set; }
        public string OrgId { get; set; }
        public bool IsValidTag { get; set; }
        public string TagId { get; set; }
    }

    /// <summary>The part of "user-profile" that the visits page shows.</summary>
    public class UserProfileResponse
    {
        public string Email { get; set; }
    }
}
