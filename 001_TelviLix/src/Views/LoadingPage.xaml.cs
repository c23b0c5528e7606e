/*
 * Shows a loading screen in the series colour with a running indicator and the series logo drawn
 * as an icon-font glyph sized per series code; callers report progress through SetMessage while
 * loading goes on.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
        [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingPage : ContentPage
    {
        public LoadingPage ()
        {
            InitializeComponent ();

            indicator.IsRunning = true;
            this.BackgroundColor = SeriesGlobals.PrimaryColor;
            logo.FontFamily = IconFont.Font;
            logo.Text = SeriesGlobals.SeriesLoadingScreen;
            // Series codes not listed here keep whatever font size the label already has.
            switch (SeriesGlobals.SeriesCode)
            {
                case SeriesGlobals.SeriesCodes.ADC:
                    logo.FontSize = 90;
                    break;
                case SeriesGlobals.SeriesCodes.BAJA:
                    logo.FontSize = 40;
                    break;
                case SeriesGlobals.SeriesCodes.FSAE:
                    logo.FontSize = 40;
                    break;
                case SeriesGlobals.SeriesCodes.AERO:
                    logo.FontSize = 90;
                    break;
                case SeriesGlobals.SeriesCodes.ETS:
                    logo.FontSize = 70;
                    break;
                case SeriesGlobals.SeriesCodes.MFWD:
                    logo.FontSize = 65;
                    break;
            }
        }

        public void SetMessage(string message)
        {
            // Each call replaces the previous status text.
            this.status.Text = message;
        }
    }
}
