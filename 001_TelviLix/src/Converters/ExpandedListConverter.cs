using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// The caret icon of a schedule day header: up while the day is open, down while it is closed.
    /// </summary>
    public class ExpandedListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (FileImageSource)(value is bool expanded && expanded ? "ic_caret_up" : "ic_caret_down");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
