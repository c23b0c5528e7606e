/*
 * Modal page that sends the text typed in feedback through the app's REST client and closes itself
 * on success. Cancel just pops the modal, and screen views are logged on each appearance.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelviLix.Models;
using TelviLix.ViewModels;
using TelviLix.Utils;

namespace TelviLix.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class Feedback : FenvavelContentPage {
		public Feedback ()
		{
			InitializeComponent ();

			submit.Clicked += Submit_Clicked;
			cancelButton.Clicked += CancelButton_Clicked;
		}

		async void CancelButton_Clicked (object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			FIRInstance.Get().SetCurrentScreen("Suggestions", "Feedback");
		}

        async void Submit_Clicked (object sender, EventArgs e)
		{
            // Uses the same submit call and fixed arguments as the Diagnostics upload. On failure
            // the page stays open so the user can retry.
            var success = await App.Instance.RestClient.SubmitFeedback("5", feedback.Text, "False");
            if (success) {
                await DisplayAlert("Thanks!", "Your feedback has been received.", "Done");
                await Navigation.PopModalAsync();
            } else {
                await DisplayAlert("Error", "There was a problem submitting your feedback. Please ensure you are connected to the internet and try again.", "Done");
            }
		}
	}
}
