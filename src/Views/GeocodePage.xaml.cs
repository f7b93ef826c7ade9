/*
 * Runs provider geocoding in batches from one button: each pass posts to the geocode-providers
 * endpoint and keeps going while the reply's HasMore is true, adding each batch's counts to
 * running totals shown in the status label. The button is disabled and the spinner shown for the
 * whole run, and the finally block restores both whether the loop ends or fails. Any failure,
 * including a non-success status, ends the run with a single alert.
 */
using System.Text.Json;

namespace minotec.Views;

public partial class GeocodePage : ContentPage
{
    /// <summary>
    /// Read once, when the type is first used; the endpoint name is appended directly, so the
    /// configured value needs its own trailing slash.
    /// </summary>
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private readonly HttpClient _httpClient = new HttpClient();

    public GeocodePage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Asks the server for one batch after another while it reports more, adding up the counts.
    /// </summary>
    private async void OnGeocodeClicked(object sender, EventArgs e)
    {
        int geocoded = 0;
        int processed = 0;
        try
        {
            GeocodeButton.IsEnabled = false;
            LoadingIndicator.IsVisible = true;
            LoadingIndicator.IsRunning = true;

            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            GeocodeResult result;
            do
            {
                var response = await _httpClient.PostAsync($"{ApiBaseUrl}geocode-providers", null);
                response.EnsureSuccessStatusCode();
                result = JsonSerializer.Deserialize<GeocodeResult>(await response.Content.ReadAsStringAsync(), options);
                geocoded += result.GeocodedCount;
                processed += result.ProcessedCount;
                StatusLabel.Text = $"Geocoded {geocoded} of {processed} providers processed";
            }
            while (result.HasMore);

            StatusLabel.Text = $"Done: geocoded {geocoded} of {processed} providers processed";
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Failed to geocode providers", "OK");
        }
        finally
        {
            LoadingIndicator.IsVisible = false;
            LoadingIndicator.IsRunning = false;
            GeocodeButton.IsEnabled = true;
        }
    }
}
