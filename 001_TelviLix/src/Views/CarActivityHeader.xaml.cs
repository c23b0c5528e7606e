/*
 * Binds the header label's text to the bound item's CarActivityDate once InitializeComponent has
 * created the label from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CarActivityHeader : ViewCell
    {
        public CarActivityHeader()
        {
            InitializeComponent();

            headerLabel.SetBinding(Label.TextProperty, "CarActivityDate");
        }
    }
}
