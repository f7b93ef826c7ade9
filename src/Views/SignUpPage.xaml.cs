/*
 * Creates an account. The form is checked field by field, posted as snake_case JSON to the signup
 * endpoint and, on success, the user is sent to the sign-in page carrying this page's return
 * route. A failed reply shows the server's "message" when the body parses as a map of strings, and
 * a default text otherwise. Any other exception gives a generic alert, and Back navigates to
 * ReturnRoute as an absolute route.
 */
using System.Text;
using System.Text.Json;

namespace minotec.Views;

[QueryProperty("ReturnRoute", "returnRoute")]
public partial class SignUpPage : ContentPage
{
    private static readonly string ApiBaseUrl = MauiProgram.Configuration["ApiBaseUrl"];
    private readonly HttpClient _httpClient = new HttpClient();

    /// <summary>
    /// Given with or without the leading "//" (the gateways pass "ProfileGatewayPage", the sign-in
    /// page "//SignInPage"); the page adds it back when it navigates.
    /// </summary>
    public string ReturnRoute { get; set; } = "HomePage";

    public SignUpPage()
    {
        InitializeComponent();
    }

    private async void OnBackButtonClicked(object sender, EventArgs e)
    {
        try
        {
            // Example: "//SignInPage" and "SignInPage" both become "//SignInPage".
            await Shell.Current.GoToAsync($"//{ReturnRoute.TrimStart('/')}");
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to go back", "OK");
        }
    }

    private async void OnSignUpClicked(object sender, EventArgs e)
    {
        try
        {
            if (!ValidateInput())
            {
                return;
            }

            // The other fields are trimmed, but the password is sent as typed, so spaces in it
            // count.
            var userData = new
            {
                first_name = FirstNameEntry.Text.Trim(),
                last_name = LastNameEntry.Text.Trim(),
                phone = PhoneEntry.Text.Trim(),
                email = EmailEntry.Text.Trim(),
                password = PasswordEntry.Text
            };
            var content = new StringContent(JsonSerializer.Serialize(userData), Encoding.UTF8, "application/json");

            var response = await _httpClient.PostAsync($"{ApiBaseUrl}signup", content);
            var responseContent = await response.Content.ReadAsStringAsync();

            if (response.IsSuccessStatusCode)
            {
                // The route is passed without slashes, for example "ProfileGatewayPage", so the
                // sign-in page receives the same form whichever form this page was given.
                await Shell.Current.GoToAsync($"//SignInPage?returnRoute={ReturnRoute.TrimStart('/')}");
                return;
            }

            // The server's message is shown when the body has one; otherwise a default text.
            var errorMessage = "Failed to create account";
            try
            {
                // A body that is not a JSON object of strings, such as one with a numeric field,
                // throws here and keeps the default message; a null "message" value also keeps it.
                var errorData = JsonSerializer.Deserialize<Dictionary<string, string>>(responseContent);
                if (errorData != null && errorData.TryGetValue("message", out string value))
                {
                    errorMessage = value ?? errorMessage;
                }
            }
            catch
            {
            }
            await DisplayAlert("Error", errorMessage, "OK");
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "An unexpected error occurred", "OK");
        }
    }

    /// <summary>
    /// The same checks and alerts as EditProfilePage.ValidateInput, in field order, stopping at the
    /// first failure. The password is left to the server.
    /// </summary>
    private bool ValidateInput()
    {
        if (string.IsNullOrWhiteSpace(FirstNameEntry.Text))
        {
            DisplayAlert("Error", "Please enter your first name.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(LastNameEntry.Text))
        {
            DisplayAlert("Error", "Please enter your last name.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(PhoneEntry.Text) || !EditProfilePage.IsValidPhoneNumber(PhoneEntry.Text))
        {
            DisplayAlert("Error", "Please enter a valid phone number.", "OK");
            return false;
        }

        if (string.IsNullOrWhiteSpace(EmailEntry.Text) || !EditProfilePage.IsValidEmail(EmailEntry.Text))
        {
            DisplayAlert("Error", "Please enter a valid email address.", "OK");
            return false;
        }

        return true;
    }
}
