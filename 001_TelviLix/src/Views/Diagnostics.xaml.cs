/*
 * Builds a modal diagnostics page. The constructor adds a Done item that pops the modal, and hooks
 * up the upload button and a hidden tap counter on output. It also starts ListInformation, which
 * gathers device and client-config details off the UI thread and posts them to output. Upload
 * sends that text with the user's notes.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.ViewModels;

namespace TelviLix.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class Diagnostics : FenvavelContentPage {
		/// <summary>
		/// Never reset, so once past 10 every further tap on output prompts again.
		/// </summary>
		int crashTaps = 0;

		public Diagnostics ()
		{
			InitializeComponent ();

			// done button lets us close the modal
			var done = new ToolbarItem();
			done.Text = "Done";
			done.Clicked += CancelForm_Clicked;
			ToolbarItems.Add(done);
            // Runs on a pool thread so the constructor returns before config and device details
            // are fetched.
            Task.Run(() => ListInformation());
			upload.Clicked += Upload_Clicked;

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped+=async (sender, e) => {
				crashTaps++;
				// Strictly greater, so the prompt first appears on the eleventh tap.
				if (crashTaps>10) {
					var crash = await DisplayAlert("Crash Log Test", "Do you want to force-close the app to test the crash-logging utility? You will need to relaunch the app again for the report to be submitted", "CRASH", "Cancel");
					if (crash) {
						// Thrown from an async void handler and caught nowhere here, so the app
						// goes down.
						throw new Exception("Crash Logger Test");
					}
				}
			};
			output.GestureRecognizers.Add(tapGestureRecognizer);
		}

		async void Upload_Clicked (object sender, EventArgs e)
		{
            // If ListInformation has not finished, this sends whatever output shows at the moment.
            var body = output.Text + "\nNotes: " + notes.Text;
            // The page stays open after either outcome, unlike Feedback, which closes on success.
            var success = await App.Instance.RestClient.SubmitFeedback("5", body, "False");
            if (success) {
                await DisplayAlert("Success!", "Diagnostics have been received.", "Done");
            } else {
                await DisplayAlert("Error", "There was a problem submitting the diagnostics. Please ensure you are connected to the internet and try again.", "Done");
            }
		}

		async void CancelForm_Clicked (object sender, EventArgs e)
		{
			await Navigation.PopModalAsync();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Logs the screen view each time the page appears.
			FIRInstance.Get().SetCurrentScreen("Diagnostics", "Diagnostics");
		}

        async void ListInformation ()
        {
            var config = await ClientConfig.GetAsync();
            IDeviceInfo device = DependencyService.Get<IDeviceInfo>(DependencyFetchTarget.GlobalInstance);
            var info = "";
            info += "Platform: " + Device.RuntimePlatform + "\n";
            info += "Hardware Model: " + device.HardwareModel + "\n";
            info += "Device Name: " + device.DeviceName + "\n";
            info += "OS Version: " + device.OSVersion + "\n";
            info += "App ID: " + device.AppID + "\n";
            info += "App Version: " + device.AppVersion + "\n";
            info += "App Build: " + device.AppBuild + "\n";
            info += "Series: " + SeriesGlobals.SeriesGroupName + "\n";
            info += $"Selected Competition: {App.Instance.SelectedCompetitionID}\n";
            info += "App Instance ID: " + config.Uuid + "\n";
            info += "App User Guid: " + config.AppUserGuid + "\n";
            info += "Auth Token: " + config.AuthToken + "\n";
            info += $"Last Sync At: {DateTimeHelper.ConvertFromServerToLocalTime(config.LastSyncAt)}\n";
            info += $"Sync Refresh Secs: {config.SyncRefreshSecs}\n";
            info += "WiFi SSID: " + device.WifiSSID + "\n";
            // Label text must be set on the UI thread, since this runs on a background task.
            Device.BeginInvokeOnMainThread(() => output.Text = info);
        }
	}
}
