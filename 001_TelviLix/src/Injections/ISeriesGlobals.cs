using System;
using Xamarin.Forms;

namespace TelviLix.Injections
{
    /// <summary>
    /// The values that differ between series; each SeriesGlobalsValues class implements it and the
    /// series' host app registers one through the DependencyService.
    /// </summary>
    public interface ISeriesGlobals
    {
        Color PrimaryColor { get; }
        Color SecondaryColor { get; }
        Color HighlightColor { get; }

        string SeriesName { get; }
        string SeriesCode { get; }
        string SeriesGroupName { get; }

        string SeriesLogoMenu { get; }
        string SeriesLoadingScreen { get; }
        string SeriesLogoNavTitle { get; }

        DateTime SeriesNewYear { get; }

        string SiteDomain { get; }
        string ScoringAPIRoute { get; }
    }
}
