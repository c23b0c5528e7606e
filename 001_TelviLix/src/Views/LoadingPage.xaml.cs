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
            switch (SeriesGlobals.SeriesCode)
            {
                case "ADC":
                    logo.FontSize = 90;
                    break;
                case "BAJA":
                    logo.FontSize = 40;
                    break;
                case "FSAE":
                    logo.FontSize = 40;
                    break;
                case "AERO":
                    logo.FontSize = 90;
                    break;
                case "ETS":
                    logo.FontSize = 70;
                    break;
                case "MFWD":
                    logo.FontSize = 65;
                    break;
            }
        }

        public void SetMessage(string message)
        {
            this.status.Text = message;
        }
    }
}
