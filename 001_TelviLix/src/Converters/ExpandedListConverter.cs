using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// The caret of a schedule day header, drawn from the icon font: up while the day is open,
    /// down while it is closed.
    /// </summary>
    public class ExpandedListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool expanded = value is bool open && open;
            return new FontImageSource { FontFamily = IconFont.Font, Glyph = expanded ? IconFont.CaretUp : IconFont.CaretDown, Color = Color.White };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
