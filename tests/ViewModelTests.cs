/*
 * Drives the view models directly, built inside Phone.Run with services taken from the fixture,
 * without going through their pages. The home tests check the per-category result cache and
 * provider sorting. The sign-in test checks three cases of the command: it does nothing while
 * busy, it alerts and stays put on a wrong password, and it reaches home on the right one.
 */
using minotec.Models;
using minotec.Services;
using minotec.ViewModels;
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class HomeViewModelTests
{
    private readonly PhoneFixture _app;

    public HomeViewModelTests(PhoneFixture app)
    {
        _app = app;
    }

    /// <summary>
    /// Only Q3 is set, and the assertions read it back as each provider's Name.
    /// </summary>
    private static List<Provider> List(params string[] names) => names.Select(n => new Provider { Q3 = n }).ToList();

    [Fact]
    public void ResultsAreCachedPerCategoryAndShownAgainOnSwitching()
    {
        _app.Phone.Run(() =>
        {
            var vm = new HomeViewModel(_app.Service<IAuthenticationService>());
            vm.SelectedCategory = "homehealth";
            // Results are stored under whichever category is selected when UpdateProviders is
            // called, so setting SelectedCategory first decides which cache slot they go into.
            vm.UpdateProviders(List("A"), "Home Health");
            vm.SelectedCategory = "hospice";
            vm.UpdateProviders(List("B", "C"), "Hospice");
            // The count text stays plural even for one result, as "1 Results" below shows.
            Assert.Equal("2 Results", vm.ProviderCount);

            vm.SwitchToCategory("homehealth", "Home Health");
            Assert.Equal(("A", "1 Results", "Home Health"), (vm.Providers.Single().Name, vm.ProviderCount, vm.DisplayedCategoryLabel));

            // Never searched: nothing changes, not even the label.
            vm.SwitchToCategory("snfrehab", "SNF/Rehab");
            Assert.Equal(("A", "Home Health"), (vm.Providers.Single().Name, vm.DisplayedCategoryLabel));
            // A category that was never searched gives null, not an empty list.
            Assert.Null(vm.GetCachedProviders("snfrehab"));
            Assert.Equal(2, vm.GetCachedProviders("hospice").Count);

            vm.ClearCache();
            Assert.False(vm.HasCachedResults("hospice"));
        });
    }

    [Fact]
    public void HomeHealthSortsByRatingOtherCategoriesByTheKey()
    {
        _app.Phone.Run(() =>
        {
            var vm = new HomeViewModel(_app.Service<IAuthenticationService>()) { SelectedCategory = "HomeHealth" };
            vm.UpdateProviders(new List<Provider>
            {
                new() { Q3 = "near, unrated", Q16 = "Not Available", Distance = 1 },
                new() { Q3 = "far, best", Q16 = "4.5", Distance = 9 },
                new() { Q3 = "middle", Q16 = "3.0", Distance = 5 },
            }, "Home Health");

            // Distance is nullable, and ?? 0 sorts a missing distance as zero. The expected order
            // runs from rating 4.5 to 3.0 to the unrated provider.
            vm.SortProviders(p => p.Distance ?? 0, descending: true);
            Assert.Equal(new[] { "far, best", "middle", "near, unrated" }, vm.Providers.Select(p => p.Name));

            vm.SelectedCategory = "hospice";
            // Outside home health the key applies as given, ascending, which puts the distances in
            // the order 1, 5, 9.
            vm.SortProviders(p => p.Distance ?? 0);
            Assert.Equal(new[] { "near, unrated", "middle", "far, best" }, vm.Providers.Select(p => p.Name));
        });
    }
}

[Collection("phone")]
public class SignInViewModelTests
{
    private readonly PhoneFixture _app;

    public SignInViewModelTests(PhoneFixture app)
    {
        _app = app;
    }

    [Fact]
    public void SignInCommandChecksTheCredentialsAndGoesHomeUnlessBusy()
    {
        _app.Reset();
        _app.Phone.Go("//SignInPage");
        var auth = _app.Service<IAuthenticationService>();
        // IsBusy starts as true, so the first Execute must leave the route unchanged.
        var vm = _app.Phone.Run(() => new SignInViewModel(auth) { Email = PhoneFixture.ClientEmail, Password = "wrong", IsBusy = true });

        _app.Phone.Run(() => vm.SignInCommand.Execute(null));
        _app.Phone.WaitForIdle();
        Assert.Equal("//SignInPage", _app.Phone.Route);

        _app.Phone.Run(() =>
        {
            vm.IsBusy = false;
            vm.SignInCommand.Execute(null);
        });
        Assert.True(_app.Phone.WaitFor(() => _app.Phone.Alerts.Count > 0));
        // [^1] reads the latest alert.
        Assert.Equal("Sign in failed", _app.Phone.Alerts[^1].Message);
        _app.Phone.Answer("OK");
        Assert.Equal("//SignInPage", _app.Phone.Route);
        Assert.False(auth.IsAuthenticated);

        _app.Phone.Run(() =>
        {
            vm.Password = PhoneFixture.Password;
            vm.SignInCommand.Execute(null);
        });
        // Waiting also for IsBusy to turn false shows that the command clears it after a
        // successful sign-in.
        Assert.True(_app.Phone.WaitFor(() => _app.Phone.Route == "//HomePage" && !vm.IsBusy));
        Assert.True(auth.IsAuthenticated);
    }
}
