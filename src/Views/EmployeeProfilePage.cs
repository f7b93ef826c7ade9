using minotec.Services;

namespace minotec.Views;

/// <summary>
/// The profile page for an employee: the same profile, reached from the employee settings.
/// </summary>
public class EmployeeProfilePage : ProfilePage
{
    public EmployeeProfilePage(IImageCacheService imageCacheService) : base(imageCacheService)
    {
    }
}
