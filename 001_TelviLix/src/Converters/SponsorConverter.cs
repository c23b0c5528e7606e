/*
 * Gives a binding true only for the exact text "SPONSOR".
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// True for a post whose SourceEntity is SPONSOR.
    /// </summary>
    public class SponsorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The match is case-sensitive, so "Sponsor" gives false; a null or non-string value
            // becomes null through as, giving false.
            return value as string == "SPONSOR";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
