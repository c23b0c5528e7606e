using TelviLix.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsItemCell
    {
        public NewsItemCell()
        {
            InitializeComponent();

            title.SetBinding(Xamarin.Forms.Label.TextProperty, "Title");
            summary.SetBinding(Xamarin.Forms.Label.TextProperty, "Summary");
            image.SetBinding(Xamarin.Forms.Image.SourceProperty, "MainImageThumbnailPath");
            date.SetBinding(Xamarin.Forms.Label.TextProperty, "PostDate", stringFormat: "{0:ddd, MM/dd/yy hh:mm tt}");


            sponsorIcon.Text = IconFont.Group;
            sponsorIcon.SetBinding(Xamarin.Forms.Label.IsVisibleProperty, "SourceEntity", converter: new SponsorConverter());
            sponsorFrame.SetBinding(Xamarin.Forms.Label.IsVisibleProperty, "SourceEntity", converter: new SponsorConverter());
            sponsorFrame.BackgroundColor = SeriesGlobals.PrimaryColor;

            grid.SetBinding(Xamarin.Forms.Grid.BackgroundColorProperty, "Seen", converter: new SeenBackgroundConverter());
        }

    }
}
