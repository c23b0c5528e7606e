/*
 * Gives the app one static place to read series-specific settings: colors, names, codes, logos,
 * site domain and scoring route. Each SeriesGlobals property reads through to whichever
 * ISeriesGlobals implementation DependencyService returns. The nested classes in
 * SeriesGlobalsValues each supply one series' set of values, built from the shared SeriesCodes,
 * SeriesGroupNames and SolsanexColors constants. The helper methods derive further values from
 * those settings: the base domain of SiteDomain, and the start and the year of the current
 * competition season from the month and day of SeriesNewYear.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using TelviLix.Injections;

namespace TelviLix
{
    /// <summary>
    /// Globals which will change based on SERIES_NAME config
    /// </summary>
    public static class SeriesGlobals
    {
        /// <summary>
        /// Resolved again on every read rather than cached, so an ISeriesGlobals implementation
        /// must be registered with DependencyService before any property below is read; otherwise
        /// Getter is null and the read throws.
        /// </summary>
        private static ISeriesGlobals Getter => DependencyService.Get<ISeriesGlobals>();

        public static Xamarin.Forms.Color PrimaryColor => Getter.PrimaryColor;
        public static Xamarin.Forms.Color SecondaryColor => Getter.SecondaryColor;
        public static Xamarin.Forms.Color HighlightColor => Getter.HighlightColor;

        public static string SeriesName => Getter.SeriesName;
        public static string SeriesGroupName => Getter.SeriesGroupName;
        /// <summary>
        /// Only the month and day of this value are used by the season helpers below; its year
        /// plays no part.
        /// </summary>
        public static DateTime SeriesNewYear => Getter.SeriesNewYear;

        public static string SeriesCode => Getter.SeriesCode;

        public static string SiteDomain => Getter.SiteDomain;

        public static string SeriesLogoMenu => Getter.SeriesLogoMenu;
        public static string SeriesLogoNavTitle => Getter.SeriesLogoNavTitle;
        public static string SeriesLoadingScreen => Getter.SeriesLoadingScreen;
        /// <summary>
        /// The Aero, AeroConnect and MobilityForward values return an empty string here, and
        /// FenvavelContentPage starts its connection-status loop only when this is not empty.
        /// </summary>
        public static string ScoringAPIRoute => Getter.ScoringAPIRoute;


        /// <summary>
        /// Returns true if the url will keep the user in the app, not jump to a browser window.
        /// </summary>
        public static bool IsUrlInternal(string url)
        {
            // Any occurrence of "http" anywhere in the string, including https links, makes the
            // url external, while a relative path such as "/teams" counts as internal; a null url
            // throws.
            return !url.Contains("http");
        }

        /// <summary>
        /// Returns the core domain from the site domain. Ex: youtube.com from www.youtube.com
        /// </summary>
        public static string GetBaseDomain(string url)
        {
            var fullDomain = new Uri(SiteDomain).Host;
            var urlParts = fullDomain.Split('.');
            if (urlParts?.Length == 3)
            {
                return $"{urlParts[1]}.{urlParts[2]}";
            }
            return fullDomain;
        }

        public static DateTime GetMostRecentNewYear()
        {
            // Builds this calendar year's season start from SeriesNewYear's month and day. With a
            // 1 September start, 15 October of year Y gives 1 September Y, which has passed and is
            // returned; 10 March of Y gives a date still ahead, so 1 September of Y − 1 is
            // returned.
            var newYear = new DateTime(DateTime.Now.Year, SeriesNewYear.Month, SeriesNewYear.Day);
            // The built date is at midnight, so for the rest of the start day itself Now is later
            // and that day already counts as the new season.
            if (DateTime.Now > newYear)
                return newYear;

            return newYear.AddYears(-1);
        }

        /// <summary>
        /// Returns the year of the COMPETITION (not calendar year!)
        /// </summary>
        public static int GetCurrentSeriesYear()
        {
            // Names the season by the calendar year in which it ends. With a 1 September start, 10
            // March of year Y gives Y, and 15 October of Y gives Y + 1; the start day itself
            // already counts toward Y + 1.
            var newYear = new DateTime(DateTime.Now.Year, SeriesNewYear.Month, SeriesNewYear.Day);
            if (DateTime.Now < newYear)
                return newYear.Year;

            return newYear.Year + 1;
        }

        /// <summary>
        /// Code strings that each series' SeriesCode property returns; the AeroConnect values use
        /// ETS.
        /// </summary>
        public class SeriesCodes
        {
            public const string ADC = "ADC";
            public const string BAJA = "BAJA";
            public const string FSAE = "FSAE";
            public const string AERO = "AERO";
            public const string ETS = "ETS";
            public const string MFWD = "MFWD";
        }

        /// <summary>
        /// Display names that each series' SeriesGroupName property returns; the AeroConnect values
        /// use ACC.
        /// </summary>
        public class SeriesGroupNames
        {
            public const string ADC = "AutoDrive North America";
            public const string BAJA = "BajaSOLSANEX North America";
            public const string FSAE = "FormulaSOLSANEX North America";
            public const string AERO = "SOLSANEX Aero Design North America";
            public const string ACC = "SOLSANEX AeroConnect Challenge North America";
            public const string MFWD = "MobilityForward North America";
        }

        /// <summary>
        /// Shared palette from which the per-series classes pick their primary, secondary and
        /// highlight colors; each getter builds its Color from fixed RGB bytes on every read.
        /// </summary>
        public class SolsanexColors
        {
            public static Color White => Color.White;
            public static Color LightGray => Color.FromRgb(202, 202, 200);
            public static Color Gray => Color.FromRgb(154, 155, 157);
            public static Color DarkGray => Color.FromRgb(97, 98, 101);
            public static Color Black => Color.Black;
            public static Color Blue => Color.FromRgb(1, 160, 233);
            public static Color DarkBlue => Color.FromRgb(0, 81, 149);
            public static Color LightBlue => Color.FromRgb(198, 222, 233);
            public static Color Green => Color.FromRgb(46, 177, 53);
            public static Color DarkGreen => Color.FromRgb(0, 119, 61);
            public static Color LightGreen => Color.FromRgb(215, 255, 217);
            public static Color Yellow => Color.FromRgb(255, 178, 1);
            public static Color Orange => Color.FromRgb(234, 113, 37);
            public static Color Red => Color.FromRgb(220, 41, 30);
            public static Color LightRed => Color.FromRgb(255, 219, 217);
        }
    }

    /// <summary>
    /// A class used to contain the values for the Globals
    /// Not in the main Globals class because the main class is used in the main module, and can't use generic classes.
    /// </summary>
    public static class SeriesGlobalsValues
    {
        /// <summary>
        /// Each nested class answers every ISeriesGlobals member for one series, and SeriesGlobals
        /// reads whichever instance DependencyService hands back.
        /// </summary>
        public class ADC : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.Blue;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.Blue;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightBlue;

            public string SeriesName => "AutoDrive Challenge(TM)";
            public string SeriesCode => SeriesGlobals.SeriesCodes.ADC;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.ADC;

            public string SeriesLogoMenu => IconFont.AutoDriveLogo;
            public string SeriesLoadingScreen => IconFont.AutoDriveLogo;
            public string SeriesLogoNavTitle => IconFont.AutoDriveLogoOneline;

            /// <summary>
            /// Only the 1 July month and day matter, so this series' season turns over two months
            /// before the series that use 1 September.
            /// </summary>
            public DateTime SeriesNewYear => new DateTime(2016, 7, 1);

            /// <summary>
            /// BuildEnv.IsDev picks the test or live host on every read; GetBaseDomain strips the
            /// leading test or www label from either one, giving series-one.example.
            /// </summary>
            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-one.example/" : @"http://www.series-one.example/";
            /// <summary>
            /// Stored without a scheme or a leading host prefix.
            /// </summary>
            public string ScoringAPIRoute => "scoring.example/adc-scoring-api/v1/";
        }

        public class Baja : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.Red;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.Red;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightRed;

            public string SeriesName => "Baja SOLSANEX";
            public string SeriesCode => SeriesGlobals.SeriesCodes.BAJA;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.BAJA;


            public string SeriesLogoMenu => IconFont.BajaLogoOneline;
            public string SeriesLoadingScreen => IconFont.BajaLogoOneline;
            public string SeriesLogoNavTitle => IconFont.BajaLogoOneline;

            public DateTime SeriesNewYear => new DateTime(2016, 9, 1);

            /// <summary>
            /// Same test or live switch as the other series, here between two hosts of
            /// series-two.example.
            /// </summary>
            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-two.example/" : @"http://www.series-two.example/";
            public string ScoringAPIRoute => "scoring.example/baja-scoring-api/v1/";
        }

        public class FSAE : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.DarkBlue;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.DarkBlue;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightBlue;

            public string SeriesName => "Formula SOLSANEX";
            public string SeriesCode => SeriesGlobals.SeriesCodes.FSAE;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.FSAE;


            public string SeriesLogoMenu => IconFont.FormulaLogoOneline;
            public string SeriesLoadingScreen => IconFont.FormulaLogoOneline;
            public string SeriesLogoNavTitle => IconFont.FormulaLogoOneline;

            public DateTime SeriesNewYear => new DateTime(2016, 9, 1);

            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-three.example/" : @"http://www.series-three.example/";
            public string ScoringAPIRoute => "scoring.example/fsae-scoring-api/v1/";
        }

        public class Aero : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.Blue;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.Blue;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightBlue;

            public string SeriesName => "SOLSANEX Aero Design";
            public string SeriesCode => SeriesGlobals.SeriesCodes.AERO;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.AERO;


            public string SeriesLogoMenu => IconFont.AeroLogo;
            public string SeriesLoadingScreen => IconFont.AeroLogo;
            public string SeriesLogoNavTitle => IconFont.AeroLogoOneline;

            public DateTime SeriesNewYear => new DateTime(2016, 9, 1);

            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-four.example/" : @"http://series-four.example/";
            /// <summary>
            /// With an empty route, pages deriving from FenvavelContentPage never run the
            /// connectivity loop and so never show its cloud icon for this series.
            /// </summary>
            public string ScoringAPIRoute => "";
        }

        public class AeroConnect : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.DarkBlue;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.DarkBlue;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightBlue;

            public string SeriesName => "AeroConnect Challenge";
            /// <summary>
            /// Pairs the ETS code with the ACC group name, since SeriesCodes has no ACC entry and
            /// SeriesGroupNames has no ETS entry.
            /// </summary>
            public string SeriesCode => SeriesGlobals.SeriesCodes.ETS;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.ACC;


            public string SeriesLogoMenu => IconFont.AeroConnectLogo;
            public string SeriesLoadingScreen => IconFont.AeroConnectLogo;
            public string SeriesLogoNavTitle => IconFont.AeroConnectOneLine;

            public DateTime SeriesNewYear => new DateTime(2016, 9, 1);

            /// <summary>
            /// The live host has no www label, so GetBaseDomain returns it unchanged, and the test
            /// host reduces to series-five.example.
            /// </summary>
            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-five.example/" : @"http://series-five.example/";
            public string ScoringAPIRoute => "";
        }

        public class MobilityForward : ISeriesGlobals
        {
            public Color PrimaryColor => SeriesGlobals.SolsanexColors.DarkGreen;

            public Color SecondaryColor => SeriesGlobals.SolsanexColors.DarkGreen;

            public Color HighlightColor => SeriesGlobals.SolsanexColors.LightGreen;

            public string SeriesName => "MobilityForward Challenge";
            public string SeriesCode => SeriesGlobals.SeriesCodes.MFWD;
            public string SeriesGroupName => SeriesGlobals.SeriesGroupNames.MFWD;


            public string SeriesLogoMenu => IconFont.MobilityForwardLogo;
            /// <summary>
            /// Unlike the other series, the loading screen here uses a separate centered logo glyph
            /// instead of the menu logo.
            /// </summary>
            public string SeriesLoadingScreen => IconFont.MobilityForwardLogoCentered;
            public string SeriesLogoNavTitle => IconFont.MobilityForwardOneLine;

            public DateTime SeriesNewYear => new DateTime(2016, 9, 1);

            public string SiteDomain => BuildEnv.IsDev ? @"http://test.series-six.example/" : @"http://series-six.example/";
            public string ScoringAPIRoute => "";
        }
    }
}
