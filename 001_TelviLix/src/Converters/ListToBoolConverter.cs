using System;
using System.Globalization;
using Xamarin.Forms;
using System.Collections;
namespace TelviLix.Converters
{
    /// <summary>
    /// Whether a list has rows (trueWhenEmpty false) or has none (trueWhenEmpty true), so a page shows either its list or its empty message.
    /// </summary>
    public class ListToBoolConverter : IValueConverter
    {
        readonly bool trueWhenEmpty;

        public ListToBoolConverter(bool trueWhenEmpty)
        {
            this.trueWhenEmpty = trueWhenEmpty;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool empty = !(value is ICollection list) || list.Count == 0;
            return empty == trueWhenEmpty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
