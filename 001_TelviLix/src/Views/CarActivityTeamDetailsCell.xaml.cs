/*
 * Shows an activity's creation time, description, location and data in a list cell, with bindings
 * set in code after the XAML loads.
 */
using TelviLix.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarActivityTeamDetailsCell : ViewCell
    {
        public CarActivityTeamDetailsCell()
        {
            InitializeComponent();

            // Two-digit month, day and year, then a 12-hour time with an AM/PM marker.
            date.SetBinding(Label.TextProperty, "CreationDate", stringFormat: "{0:MM/dd/yy hh:mm tt}");
            activityDesc.SetBinding(Label.TextProperty, "Descr");
            location.SetBinding(Label.TextProperty, "Location", stringFormat: "At: {0}");
            information.SetBinding(Label.TextProperty, "Data");

            // Visibility comes from the same bound strings passed through StringToBoolConverter.
            location.SetBinding(Label.IsVisibleProperty, "Location", converter: new StringToBoolConverter());
            information.SetBinding(Label.IsVisibleProperty, "Data", converter: new StringToBoolConverter());
        }
    }
}
