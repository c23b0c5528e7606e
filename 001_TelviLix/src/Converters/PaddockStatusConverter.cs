/*
 * Turns a bound paddock location into the text shown for it, falling back to a fixed phrase.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// A team's paddock location, or that it has none.
    /// </summary>
    public class PaddockStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var location = value as string;
            // Null, empty or whitespace-only text, and any non-string value, all show "Not
            // Assigned".
            return string.IsNullOrWhiteSpace(location) ? "Not Assigned" : location;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
