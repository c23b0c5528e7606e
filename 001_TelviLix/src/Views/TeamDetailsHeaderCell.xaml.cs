/*
 * Shows a team's name, school, car number and paddock location as a list header, each bound to the
 * cell's binding context and drawn on the series primary color. A follow button asks for
 * confirmation and then flips the team's favorite state; series settings can hide the button or
 * the paddock label.
 */
using TelviLix.Converters;
using TelviLix.Utils;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class TeamDetailsHeaderCell : ViewCell {
		public TeamDetailsHeaderCell ()
		{
			InitializeComponent ();

			gridLayout.BackgroundColor = SeriesGlobals.PrimaryColor;

			teamName.SetBinding (Label.TextProperty, "TeamName");
			teamName.BackgroundColor = SeriesGlobals.PrimaryColor;

			schoolName.SetBinding (Label.TextProperty, "SchoolName");
			schoolName.BackgroundColor = SeriesGlobals.PrimaryColor;

			// D3 pads the car number to three digits, so 7 shows as "007".
			carNumber.SetBinding (Label.TextProperty, "CarNum", stringFormat: "{0:D3}");
			carNumber.BackgroundColor = SeriesGlobals.PrimaryColor;

			paddockLocation.SetBinding (Label.TextProperty, "LocationTitle", converter: new PaddockStatusConverter (), stringFormat: "Paddock Location: {0}");

			// things that are not allowed for the site configuration
			if (SeriesGlobals.ScoringAPIRoute != "") {
				followThisTeamButton.SetBinding (Button.TextProperty, "Favorite", converter: new TeamFavoriteSubscriptionConverter ());
				followThisTeamButton.Clicked += FollowThisTeamButton_Clicked;
			} else {
				// The follow button is hidden when the scoring route is empty.
				followThisTeamButton.IsVisible = false;
			}
			if (SeriesGlobals.SeriesGroupName == SeriesGlobals.SeriesGroupNames.AERO) {
				paddockLocation.IsVisible = false;
			}
		}

		async void FollowThisTeamButton_Clicked (object sender, EventArgs e)
		{
			// The binding context must be a CompetitionTeam, or this cast throws.
			Models.CompetitionTeam team = (Models.CompetitionTeam)BindingContext;

			bool confirmed = await UIHelper.ConfirmToggleTeamFavorite (team.SchoolName, team.Favorite, App.Instance.MainPage);

			if (confirmed) {
				// Sends the opposite of the current state, and only after the user confirms.
				await team.SetFavorite (!team.Favorite);
			}
		}
	}
}
