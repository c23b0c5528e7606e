/*
 * Builds the menu header used when no competition is loaded: only the series logo, coloured from
 * SeriesGlobals and sized by series code and the shorter screen side. Tapping the logo five times
 * within about two seconds of the first tap opens the diagnostics screen in a modal navigation
 * page, the same way the competition header does.
 */
using TelviLix.Converters;
using TelviLix.Injections;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views.CustomCells
{
    public partial class MenuHeaderNoCompsCell : ViewCell
    {
        int diagnosticClicks = 0;

        public MenuHeaderNoCompsCell()
        {
            InitializeComponent();
            MainLayout.BackgroundColor = SeriesGlobals.SecondaryColor;

            SeriesLogo.FontFamily = IconFont.Font;
            SeriesLogo.Text = SeriesGlobals.SeriesLogoMenu;
            TapGestureRecognizer titleTap = new TapGestureRecognizer();
            titleTap.Tapped += SeriesLogoTap_Tapped;
            SeriesLogo.GestureRecognizers.Add(titleTap);

            float width = Math.Min(DependencyService.Get<IDeviceInfo>().ScreenWidth, DependencyService.Get<IDeviceInfo>().ScreenHeight);
            // A shorter side of 320 or less selects the smaller size in each case below.
            bool isSmall = width <= 320;
            switch (SeriesGlobals.SeriesCode)
            {
                case SeriesGlobals.SeriesCodes.ADC:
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
        }

        private void SeriesLogoTap_Tapped(object sender, EventArgs e)
        {
            // The background task sets the count back to zero two seconds after the first tap,
            // however many taps follow.
            if (diagnosticClicks <= 0)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    diagnosticClicks = 0;
                });
            }
            diagnosticClicks += 1;
            if (diagnosticClicks > 4)
            {
                App.Instance.MainPage.Navigation.PushModalAsync(new NavigationPage(new Diagnostics()));

                diagnosticClicks = 0;
            }
        }
    }
}
