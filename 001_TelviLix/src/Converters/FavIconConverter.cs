using System;
using System.Globalization;
using Xamarin.Forms;

namespace TelviLix.Converters
{
    /// <summary>
    /// The favourite icon: as IconFont star glyphs for a button that draws with the icon font, or as an icon file for a toolbar item.
    /// </summary>
    public class FavIconConverter : IValueConverter
    {
        readonly bool useIconFont;

        public FavIconConverter(bool useIconFont)
        {
            this.useIconFont = useIconFont;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool favorite = value is bool fav && fav;
            if (useIconFont)
                return favorite ? IconFont.Star : IconFont.StarO;
            return (FileImageSource)(favorite ? "ic_action_star" : "ic_action_star_border");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
