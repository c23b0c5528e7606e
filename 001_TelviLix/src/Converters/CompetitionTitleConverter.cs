using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// A competition title without the series name that the logo beside it already shows.
    /// </summary>
    public class CompetitionTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var title = value as string;
            if (string.IsNullOrEmpty(title))
                return title;
            var shortTitle = title.Replace(SeriesGlobals.SeriesName, "").Trim();
            return shortTitle.Length > 0 ? shortTitle : title;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
