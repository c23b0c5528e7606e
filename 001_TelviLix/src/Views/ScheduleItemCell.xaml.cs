/*
 * Builds a list cell with four labels and, once the XAML has loaded, binds each label's text and
 * visibility to the matching ColumnData1–ColumnData4 property of the cell's binding context, with
 * StringToBoolConverter turning that same string into the visibility flag.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.Converters;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleItemCell : ViewCell
    {
        public ScheduleItemCell()
        {
            // This must come first because column1 to column4 are created by the compiled XAML, so
            // binding them before this call would hit null fields.
            this.InitializeComponent();
            this.column1.SetBinding(Label.TextProperty, "ColumnData1");
            this.column1.SetBinding(Label.IsVisibleProperty, "ColumnData1", converter: new StringToBoolConverter());
            this.column2.SetBinding(Label.TextProperty, "ColumnData2");
            this.column2.SetBinding(Label.IsVisibleProperty, "ColumnData2", converter: new StringToBoolConverter());
            this.column3.SetBinding(Label.TextProperty, "ColumnData3");
            this.column3.SetBinding(Label.IsVisibleProperty, "ColumnData3", converter: new StringToBoolConverter());
            this.column4.SetBinding(Label.TextProperty, "ColumnData4");
            this.column4.SetBinding(Label.IsVisibleProperty, "ColumnData4", converter: new StringToBoolConverter());
        }
    }
}
