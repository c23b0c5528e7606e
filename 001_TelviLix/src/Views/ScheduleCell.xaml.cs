/*
 * List row cell showing an item's Title and LastActionDate, with its background color driven by
 * the item's Seen value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using TelviLix.Converters;

namespace TelviLix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ScheduleCell : ViewCell
    {
        public ScheduleCell()
        {
            InitializeComponent();
            title.SetBinding(Label.TextProperty, "Title");
            // Formats as abbreviated month, day and year, then 12-hour time with an AM/PM
            // designator.
            date.SetBinding(Label.TextProperty, "LastActionDate", stringFormat: "{0:MMM dd, yyyy h:mm:ss tt}");
            this.stackLayout.SetBinding(VisualElement.BackgroundColorProperty, "Seen", converter: new SeenBackgroundConverter());
        }
    }
}
