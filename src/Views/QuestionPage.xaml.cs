/*
 * Code-behind for a FAQ page. Each FAQ button's string index selects a question/answer pair from a
 * fixed array, which is shown in a popup. Another button asks for confirmation before opening an
 * external channel in the browser, and the navigation buttons switch between Shell routes.
 */
namespace minotec.Views;

public partial class QuestionPage : ContentPage
{
    /// <summary>
    /// Each FAQ button's CommandParameter is a string index into this array, so reordering entries
    /// changes which pair a button shows; valid indices are 0 to 4.
    /// </summary>
    private readonly (string Question, string Answer)[] faqs = new[]
    {
        ("How do you get Home Health for your mom?", "Just choose a home health agency here on VeriFind and give them a call."),
        ("Can I change my home health agency?", "Yes, you can change agencies... even if you are active with one now.  All you have to do is call the new agency and they will help you switch over.  Just know, you cannot be active with two agencies at the same time.  Medicare only allows one agency at a time."),
        ("Do you have to have a PCP?", "Yes, but if you don't have one, most agencies can help you find one so your loved one can get started!"),
        ("Can you skip the SNF?", "Yes, but that is not advisable.  It is best to go through rehab first."),
        ("What is a frequency?", "It is how many times a clinician is planning to see you and for how long.")
    };

    public QuestionPage()
    {
        InitializeComponent();
    }

    private async void OnFAQClicked(object sender, EventArgs e)
    {
        // A non-Button sender, a non-numeric parameter, or an out-of-range index such as "5" is
        // ignored silently instead of throwing.
        if (sender is Button button && button.CommandParameter is string indexStr && 
            int.TryParse(indexStr, out int index) && index >= 0 && index < faqs.Length)
        {
            var (question, answer) = faqs[index];
            var popup = new FAQPopup(question, answer);
            // The popup goes on the Mopups stack, not the Shell navigation stack.
            await Mopups.Services.MopupService.Instance.PushAsync(popup);
        }
    }

    private async void OnMoreFAQsClicked(object sender, EventArgs e)
    {
        try
        {
            bool answer = await DisplayAlert("Open YouTube", 
                "Would you like to view more FAQs on our YouTube channel? This will open in your browser.", 
                "Yes, open YouTube", 
                "No, stay here");

            // The link opens only when the user picks the confirming button; a failure in either
            // the dialog or the launch ends in the error alert.
            if (answer)
            {
                await Microsoft.Maui.ApplicationModel.Launcher.OpenAsync(new Uri("https://www.youtube.com/@homecarefaqs"));
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Error", "Unable to open YouTube", "OK");
        }
    }

    private async void OnHomeClicked(object sender, EventArgs e)
    {
        // The // prefix makes this an absolute Shell route, which replaces the navigation stack
        // instead of pushing onto it.
        await Shell.Current.GoToAsync("//HomePage");
    }

    private async void OnSearchClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//SearchPage");
    }

    private async void OnProfileClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//ProfilePage");
    }

    private async void OnVisitsClicked(object sender, EventArgs e)
    {
        await Shell.Current.GoToAsync("//VisitsPage");
    }

    private async void OnQuestionClicked(object sender, EventArgs e)
    {
        // Current page, no need to navigate
        await Task.CompletedTask;
    }
}
