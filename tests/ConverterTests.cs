/*
 * Feeds sample inputs to three value converters with the invariant culture, checking which inputs
 * give the special result and which fall back. The bool-to-color converter is taken from the app's
 * resources on the UI thread, and the other two are built directly.
 */
using System.Globalization;
using minotec.Tools;
using Xunit;

namespace minotec.Tests;

[Collection("phone")]
public class ConverterTests
{
    private readonly PhoneFixture _app;

    public ConverterTests(PhoneFixture app)
    {
        _app = app;
    }

    /// <summary>
    /// The target type is object and the parameter is null for every conversion here.
    /// </summary>
    private static object Convert(IValueConverter converter, object value) =>
        converter.Convert(value, typeof(object), null, CultureInfo.InvariantCulture);

    [Fact]
    public void BoolToColorIsGreenOnlyForTrue()
    {
        // Application resources are read on the UI thread through Phone.Run.
        var converter = _app.Phone.Run(() => (IValueConverter)Application.Current.Resources["BoolToColorConverter"]);
        // Only the boolean true gives green; the string "true" falls back to gray.
        Assert.Equal(new[] { Colors.Green, Colors.Gray, Colors.Gray },
            new object[] { true, false, "true" }.Select(v => Convert(converter, v)));
    }

    [Fact]
    public void AllCategoryVisibilityIsTrueOnlyForTheAllLabel()
    {
        var converter = new AllCategoryVisibilityConverter();
        // Only the exact ALL label gives true; another label or a non-string gives false.
        Assert.Equal(new object[] { true, false, false },
            new object[] { "service type (ALL)", "Hospice", 1 }.Select(v => Convert(converter, v)));
        Assert.Throws<NotImplementedException>(() => converter.ConvertBack(true, typeof(string), null, CultureInfo.InvariantCulture));
    }

    [Fact]
    public void UppercaseKeepsNullAndUppercasesText()
    {
        var converter = new UppercaseConverter();
        // Null passes through unchanged, and a non-string such as 12 comes back as the text "12".
        Assert.Equal(new object[] { null, "HOSPICE", "12" },
            new object[] { null, "hospice", 12 }.Select(v => Convert(converter, v)));
    }
}
