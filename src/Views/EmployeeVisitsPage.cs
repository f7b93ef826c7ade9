namespace minotec.Views;

/// <summary>
/// The visits page for an employee: the server answers an employee's user-taps with the visits
/// that employee made.
/// </summary>
public class EmployeeVisitsPage : VisitsPage
{
}
