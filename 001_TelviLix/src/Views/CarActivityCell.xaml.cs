/*
 * Shows one activity as a list cell by binding its named labels to properties of whatever object
 * becomes its binding context, and ties the location and information labels' visibility to those
 * same strings through a converter.
 */
using TelviLix.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarActivityCell : ViewCell {
        public CarActivityCell()
        {
            InitializeComponent();

            // The "hh:mm tt" format gives 12-hour time with an AM/PM designator, so 14:05 shows as
            // "02:05 PM".
            date.SetBinding(Label.TextProperty, "CreationDate", stringFormat: "{0:hh:mm tt}");
            carNumber.SetBinding(Label.TextProperty, "CarAndSchool");
            activityDesc.SetBinding(Label.TextProperty, "Descr");
            location.SetBinding(Label.TextProperty, "Location", stringFormat: "At: {0}");
            information.SetBinding(Label.TextProperty, "Data");

            // Visibility follows the converter's result for the same string the label displays.
            location.SetBinding(VisualElement.IsVisibleProperty, "Location", converter: new StringToBoolConverter());
            information.SetBinding(VisualElement.IsVisibleProperty, "Data", converter: new StringToBoolConverter());
        }
    }
}
