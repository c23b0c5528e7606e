/*
 * Base page that, while it is visible and the series has a scoring API route, polls the REST
 * client's Connected flag about once a second and shows a blinking toolbar cloud while
 * disconnected. Tapping that cloud shows an alert with the connection status. OnAppearing and
 * OnDisappearing set the Visible flag, and clearing it ends the polling loop.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TelviLix.Views
{
    public class FenvavelContentPage : ContentPage
    {
        /// <summary>
        /// True when this page is visible, false otherwise.
        /// The connection checking loop runs while visible is true, until a newer one starts.
        /// </summary>
        protected bool Visible = false;

        /// <summary>
        /// Generation counter: each CheckConnectionStatus call takes the next number, and an older
        /// loop stops once a newer one has started, so a page that appears twice in quick
        /// succession ends up with only one running loop.
        /// </summary>
        int connectionChecks = 0;

        /// <summary>
        /// The blank text gives the item a tappable toolbar slot while its icon is cleared.
        /// </summary>
        ToolbarItem ConnectivityCloud = new ToolbarItem() { Text = "   " };

        public FenvavelContentPage() : base()
        {
            ConnectivityCloud.Clicked += ConnectivityCloud_Clicked;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Visible = true;
            if (SeriesGlobals.ScoringAPIRoute != "")
                CheckConnectionStatus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Visible = false;
        }

        private void ConnectivityCloud_Clicked(object sender, EventArgs e)
        {
            // Send alert if user taps on the connectivity icon to let them know they are disconnected
            if (!App.Instance.RestClient.Connected)
                DisplayAlert("You Are Disconnected", $"{App.Instance.RestClient.ConnectionStatus}\n\nYou either need an internet connection or, if you are at competition, be connected to the onsite scoring WiFi. Please check your connection and try again.", "OK");
        }

        private async void CheckConnectionStatus()
        {
            var check = ++connectionChecks;
            while (Visible && check == connectionChecks)
            {
                // Toolbar changes are posted to the UI thread, and exceptions there are only
                // written to the console so the loop keeps going.
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        // Check result of internet connection
                        if (App.Instance.RestClient.Connected)
                        {
                            if (ToolbarItems.Contains(ConnectivityCloud))
                                ToolbarItems.Remove(ConnectivityCloud);
                        }
                        else
                        {
                            if (!ToolbarItems.Contains(ConnectivityCloud))
                                ToolbarItems.Insert(0, ConnectivityCloud);
                        }

                        // Flash connectivity cloud icon
                        ConnectivityCloud.Icon = DateTime.Now.Second % 2 == 0 ? "ic_action_cloud_off" : null;
                    }
                    catch (Exception ex)
                    {
                        System.Console.WriteLine(ex);
                    }
                });
                // The icon is set on even seconds and cleared on odd ones, so polling about once a
                // second makes the cloud blink.
                await Task.Delay(1000);
            }
        }
    }
}
