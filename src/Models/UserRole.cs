namespace minotec.Models
{
    public enum UserRole
    {
        /// <summary>
        /// The numeric values may be stored or sent, so keep them unchanged.
        /// </summary>
        Client = 0,     // Cliente estándar (default)
        Employee = 1,   // Prestador de servicios
        Supervisor = 2  // Supervisor
    }
}
