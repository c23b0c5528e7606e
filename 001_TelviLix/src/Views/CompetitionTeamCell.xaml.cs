/*
 * Shows a team's car number and school, plus a favorite button, present only when a scoring route
 * is set, whose icon and color track Favorite.
 */
using TelviLix.Models;
using TelviLix.Utils;
using TelviLix.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CompetitionTeamCell : ViewCell {
        public CompetitionTeamCell() {
            InitializeComponent();

            // Pads to three digits, so car 7 shows as 007.
            CarNumber.SetBinding(Label.TextProperty, "CarNum", stringFormat: "{0:D3}");
            SchoolName.SetBinding(Label.TextProperty, "SchoolName");
            if (SeriesGlobals.ScoringAPIRoute != "") {
                FavButton.FontFamily = IconFont.Font;
                FavButton.SetBinding(Button.TextProperty, "Favorite", converter: new Converters.FavIconConverter(true));
                FavButton.SetBinding(Button.TextColorProperty, "Favorite", converter: new Converters.FavoriteToColorConverter());
                FavButton.Clicked += Favorite_Clicked;
            } else {
                // Without a route the button is hidden and no click handler is attached.
                FavButton.IsVisible = false;
            }
        }

        private async void Favorite_Clicked(object sender, System.EventArgs e) {
            // The cell must be bound to a CompetitionTeam, or this cast throws; the flag flips
            // only after the user confirms.
            CompetitionTeam team = (CompetitionTeam) BindingContext;
            if (await UIHelper.ConfirmToggleTeamFavorite(team.SchoolName, team.Favorite, App.Instance.MainPage))
                await team.SetFavorite(!team.Favorite);
        }
    }
}
