/*
 * Builds the menu header cell for a chosen competition. It styles the series logo and background
 * from SeriesGlobals, binds the title, date and live badge to the cell's binding context, and
 * sizes text by series and screen. The switcher button reads all stored competitions, lists their
 * official titles in an action sheet, and passes the chosen title to the parent's MenuViewModel.
 * Five logo taps within about two seconds of the first tap open the diagnostics screen modally.
 */
using TelviLix.Converters;
using TelviLix.Injections;
using TelviLix.Models;
using TelviLix.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views.CustomCells
{
    public partial class MenuHeaderCell : ViewCell
    {
        /// <summary>
        /// Counts logo taps in the current window; a delayed task or opening diagnostics resets it
        /// to zero.
        /// </summary>
        int diagnosticClicks = 0;

        public MenuHeaderCell()
        {
            InitializeComponent();
            MainLayout.BackgroundColor = SeriesGlobals.SecondaryColor;

            SeriesLogo.FontFamily = IconFont.Font;
            SeriesLogo.Text = SeriesGlobals.SeriesLogoMenu;

            TapGestureRecognizer titleTap = new TapGestureRecognizer();
            titleTap.Tapped += SeriesLogoTap_Tapped;
            SeriesLogo.GestureRecognizers.Add(titleTap);

            // These paths resolve against the cell's BindingContext, which is the Competition item
            // the template selector matched.
            this.CompetitionName.SetBinding(Label.TextProperty, "OfficialTitle", converter: new CompetitionTitleConverter());
            this.CompetitionDate.SetBinding(Label.TextProperty, "ActiveDate");
            this.IsLiveBadge.SetBinding(Label.IsVisibleProperty, "IsActive");

            CompSwitcher.Clicked += CompSwitcher_Clicked;

            // Takes the shorter screen side so orientation does not matter; for example, 320 by
            // 568 gives 320, which counts as small.
            float width = Math.Min(DependencyService.Get<IDeviceInfo>().ScreenWidth, DependencyService.Get<IDeviceInfo>().ScreenHeight);
            bool isSmall = width <= 320;

            // A series code not listed here leaves the logo at whatever size it already has.
            switch (SeriesGlobals.SeriesCode)
            {
                case SeriesGlobals.SeriesCodes.ADC:
                    CompetitionName.IsVisible = false;
                    CompDateLayout.Margin = new Thickness(0, 10, 0, 0);
                    SeriesLogo.FontSize = isSmall ? 76 : 90;
                    break;
                case SeriesGlobals.SeriesCodes.BAJA:
                    SeriesLogo.FontSize = isSmall ? 36 : 44;
                    break;
                case SeriesGlobals.SeriesCodes.FSAE:
                    SeriesLogo.FontSize = isSmall ? 24 : 31;
                    break;
                case SeriesGlobals.SeriesCodes.MFWD:
                    SeriesLogo.FontSize = isSmall ? 50 : 57;
                    break;
            }

            CompetitionName.FontSize = isSmall ? 20 : 28;
            CompetitionDate.FontSize = isSmall ? 15 : 18;
        }

        private async void CompSwitcher_Clicked(object sender, EventArgs e)
        {
            // The cast throws if the parent's binding context is not a MenuViewModel.
            var vm = (MenuViewModel)this.Parent.BindingContext;
            var comps = await Competition.GetAllAsync();
            var titles = comps.Select(x => x.OfficialTitle).ToArray();
            var action = await App.Instance.MainPage.DisplayActionSheet("Competition Selection", "Cancel", null, titles);

            // Cancelling or dismissing the sheet leaves the competition unchanged; otherwise the
            // chosen title string identifies the selection.
            if (action == "Cancel" || action == null)
                return;

            vm.SelectCompetition(action);
        }

        private void SeriesLogoTap_Tapped(object sender, EventArgs e)
        {
            // Only the first tap of a burst starts the two-second timer, so the window counts from
            // that tap, not from the latest one.
            if (diagnosticClicks <= 0)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    diagnosticClicks = 0;
                });
            }
            diagnosticClicks += 1;
            // The fifth tap opens Diagnostics; the modal push is not awaited before the count
            // resets.
            if (diagnosticClicks > 4)
            {
                App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new Diagnostics()));

                diagnosticClicks = 0;
            }
        }
    }
}
