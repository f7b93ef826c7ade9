/*
 * Unit tests of Provider's computed properties, run without the phone. They cover how address,
 * location and phone text are built from the Q fields, when a rating counts by category, how the
 * distance text follows the number, and which change notifications fire.
 */
using System.ComponentModel;
using minotec.Models;
using Xunit;

namespace minotec.Tests;

public class ProviderFormattingTests
{
    [Fact]
    public void AddressLocationAndPhoneAreFormatted()
    {
        var provider = new Provider { Q4 = "1850 N CLARK ST", Q5 = "Chicago", Q1 = "IL", Q6 = "60614", Q7 = "312.555.0102" };
        Assert.Equal(("1850 N CLARK ST, Chicago, IL 60614", "Chicago, IL"), (provider.Address, provider.Location));
        // Expected outcomes: dotted digits become "(312) 555-0102", a leading 1 is dropped, seven
        // digits stay as they are, and blank input gives "N/A".
        Assert.Equal(new[] { "(312) 555-0102", "(212) 555-0100", "555-0100", "N/A" },
            new[] { "312.555.0102", "1-212-555-0100", "555-0100", " " }.Select(p => new Provider { Q7 = p }.FormattedPhoneNumber));
    }

    [Fact]
    public void RatingsCountOnlyForHomeHealth()
    {
        // Joins HasRating, Rating, DisplayRating and ProviderProfileRating so each case is checked
        // in one string.
        string Show(string category, string q16)
        {
            var p = new Provider { Category = category, Q16 = q16 };
            return $"{p.HasRating} {p.Rating} {p.DisplayRating} {p.ProviderProfileRating}";
        }
        // Mixed-case "HomeHealth" still counts, while the next two rows fail on a non-numeric
        // value and on a hospice category.
        Assert.Equal("True 4.5 4.5 4.5", Show("HomeHealth", "4.5"));
        Assert.Equal("False N/A -- Not Available", Show("homehealth", "--"));
        Assert.Equal("False N/A -- Not Available", Show("hospice", "4"));
        Assert.Equal("Not Available", new Provider { Category = "homehealth", Q16 = "Not Available" }.ProviderProfileRating);
    }

    [Fact]
    public void DistanceTextFollowsTheNumberUnlessAssigned()
    {
        var provider = new Provider();
        var changed = new List<string>();
        provider.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        // 5.24 is shown with one decimal: "5.2 miles".
        provider.Distance = 5.24;
        Assert.Equal("5.2 miles", provider.DistanceString);
        provider.DistanceString = "2.5 miles";
        Assert.Equal(5.24, provider.Distance);
        // Setting Distance notifies Distance and then DistanceString; the explicit text assignment
        // notifies DistanceString once more.
        Assert.Equal(new[] { "Distance", "DistanceString", "DistanceString" }, changed);

        var unknown = new Provider { DistanceString = "2.5 miles" };
        Assert.Equal(2.5, unknown.Distance);
        // With neither number nor text set, only the unit suffix remains.
        Assert.Equal(" miles", new Provider().DistanceString);

        provider.IsSaved = true;
        provider.IsSaved = true;
        // Assert.Single counts the entries equal to "IsSaved", so setting the same value again
        // raised nothing.
        Assert.Single(changed, "IsSaved");
    }
}
