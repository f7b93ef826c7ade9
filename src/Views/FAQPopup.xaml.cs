/*
 * Displays a question and its answer in a popup that closes itself, animated, when its close
 * button is tapped.
 */
using Mopups.Pages;

namespace minotec.Views;

public partial class FAQPopup : PopupPage
{
    public FAQPopup(string question, string answer)
    {
        // Creates the named labels, so it must run before their text is assigned.
        InitializeComponent();
        QuestionLabel.Text = question;
        AnswerLabel.Text = answer;
    }

    private async void OnCloseButtonClicked(object sender, EventArgs e)
    {
        await Mopups.Services.MopupService.Instance.PopAsync(true);
    }
}
