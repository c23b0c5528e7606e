/*
 * List row cell showing each item's LocationTitle and CarAndSchool in two labels.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaddockListCell : ViewCell
    {
        public PaddockListCell()
        {
            // Creates the named labels, so it must run before the bindings below.
            InitializeComponent();
            location.SetBinding(Label.TextProperty, "LocationTitle");
            availability.SetBinding(Label.TextProperty, "CarAndSchool");
        }
    }
}
