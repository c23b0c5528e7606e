/*
 * Binds a news list cell's controls to its item's properties, using converters to set sponsor
 * visibility and the seen background.
 */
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
            // Must come first, because the named controls used below are only assigned by this
            // call.
            InitializeComponent();

            title.SetBinding(Label.TextProperty, "Title");
            summary.SetBinding(Label.TextProperty, "Summary");
            image.SetBinding(Image.SourceProperty, "MainImageThumbnailPath");
            // Shows the abbreviated weekday, two-digit month, day and year, and 12-hour time with
            // an AM/PM marker.
            date.SetBinding(Label.TextProperty, "PostDate", stringFormat: "{0:ddd, MM/dd/yy hh:mm tt}");


            sponsorIcon.Text = IconFont.Group;
            // The icon and its frame bind to the same converted SourceEntity value, so they show
            // or hide together.
            sponsorIcon.SetBinding(Label.IsVisibleProperty, "SourceEntity", converter: new SponsorConverter());
            sponsorFrame.SetBinding(Label.IsVisibleProperty, "SourceEntity", converter: new SponsorConverter());
            sponsorFrame.BackgroundColor = SeriesGlobals.PrimaryColor;

            grid.SetBinding(Grid.BackgroundColorProperty, "Seen", converter: new SeenBackgroundConverter());
        }

    }
}
