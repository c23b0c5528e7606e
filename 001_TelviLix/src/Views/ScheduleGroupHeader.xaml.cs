/*
 * Group header cell showing the bound day title and a caret, which broadcasts that title through
 * MessagingCenter when its content is tapped.
 */
using TelviLix.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleGroupHeader : ViewCell
    {
        public ScheduleGroupHeader()
        {
            InitializeComponent();

            headerLabel.SetBinding(Label.TextProperty, "DayTitle");
            // The caret image follows the group's Expanded value, mapped to an image source by
            // ExpandedListConverter.
            imgCaret.SetBinding(Image.SourceProperty, "Expanded", converter: new ExpandedListConverter());

            var tgr = new TapGestureRecognizer();
            tgr.Tapped += (s, e) =>
            {
                // Subscribers learn which group was tapped only from the label text.
                MessagingCenter.Send(this, "CaretPressed", headerLabel.Text);
            };
            slContent.GestureRecognizers.Add(tgr);
        }      
    }
}
