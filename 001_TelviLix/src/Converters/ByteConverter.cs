/*
 * Turns a byte count into display text, dividing by 1024 per step until the value is below 1024 or
 * the unit reaches TB.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// A size in bytes as text, such as "1.2 MB".
    /// </summary>
    public class ByteConverter : IValueConverter
    {
        static readonly string[] Units = { "B", "KB", "MB", "GB", "TB" };

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return "";
            double size = System.Convert.ToDouble(value);
            int unit = 0;
            // Example: 1500000 becomes 1464.84 at KB, then 1.43 at MB, where the loop stops.
            while (size >= 1024 && unit < Units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            // Plain bytes print whole, as "512 B"; larger units keep at most one decimal, so 1.43
            // MB shows "1.4 MB".
            return unit == 0 ? $"{size:0} {Units[unit]}" : $"{size:0.#} {Units[unit]}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
