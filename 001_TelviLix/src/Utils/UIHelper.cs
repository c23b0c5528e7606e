/*
 * Small Xamarin.Forms helpers: a centered placeholder label and a yes/no prompt before a team
 * favorite is toggled.
 */
using System;
using System.Threading.Tasks;
using TelviLix.Injections;
using Xamarin.Forms;

namespace TelviLix.Utils
{
    public class UIHelper
    {

        public static Label PlaceholderLabel(string text)
        {
            return new Label { Text = text, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        }

        /// <summary>
        /// Only asks: it returns true when the user taps Yes and leaves the favorite state to the
        /// caller. The wording describes the opposite of currFavState, so pass the state as it is
        /// before toggling.
        /// </summary>
        public static async Task<bool> ConfirmToggleTeamFavorite(string schoolName, bool currFavState, Page page)
        {
            string title = "";
            if (currFavState)
                title = "Remove " + schoolName + " from your favorites?";
            else
                title = "Add " + schoolName + " to your favorites?";


            var body = currFavState ? "This will unsubscribe you from scoring push notifications for this team." : "This will subscribe you to scoring push notifications for this team.";

            return await page.DisplayAlert(title, body, "Yes", "No");
        }
    }
}
