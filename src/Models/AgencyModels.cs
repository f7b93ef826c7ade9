namespace minotec.Models
{
    /// <summary>An agency the user has saved, as "saved-agencies" returns it.</summary>
    public class SavedAgency
    {
        public string AgencyId { get; set; }
        public string AgencyName { get; set; }
    }

    /// <summary>A request to an agency, as "pending-agency-requests" returns it.</summary>
    public class AgencyRequest
    {
        public int Id { get; set; }
        public string AgencyId { get; set; }
        public string AgencyName { get; set; }
        public string Status { get; set; }
    }
}
