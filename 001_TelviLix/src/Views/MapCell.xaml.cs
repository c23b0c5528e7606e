/*
 * Builds a list cell for one map entry by binding its labels, thumbnail and background to
 * properties of the cell's binding context.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelviLix.Converters;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapCell : ViewCell
    {        
        public MapCell() 
        {
            InitializeComponent();

            title.SetBinding(Label.TextProperty, "MapTitle");
            // Renders the date as a month abbreviation, day, year and 12-hour time with seconds.
            date.SetBinding(Label.TextProperty, "LastActionDate", stringFormat: "{0:MMM dd, yyyy h:mm:ss tt}");
            thumbnail.SetBinding(Image.SourceProperty, "MainImageThumbnailPath");
            stackLayout.SetBinding(VisualElement.BackgroundColorProperty, "Seen", converter: new SeenBackgroundConverter());
        }
    }
}
