/*
 * Picks a row template for a list whose items mix CarActivity and CompetitionTeam objects:
 * activities get the CarActivityTeamDetailsCell template and teams get the TeamDetailsHeaderCell
 * template.
 */
using Xamarin.Forms;
using TelviLix.Models;

namespace TelviLix.Views
{
    public class TeamDetailsDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate TeamDetailsHeaderTemplate;
        readonly DataTemplate TeamDetailsCellTemplate;

        public TeamDetailsDataTemplateSelector()
        {
            // Retain instances!
            TeamDetailsHeaderTemplate = new DataTemplate(typeof(TeamDetailsHeaderCell));
            TeamDetailsCellTemplate = new DataTemplate(typeof(CarActivityTeamDetailsCell));
        }
        /// <summary>
        /// The type tests check CarActivity first, and any other item, including null, gets a null
        /// template rather than either cell.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if(item is CarActivity)
                return TeamDetailsCellTemplate;
            else if(item is CompetitionTeam)
                return TeamDetailsHeaderTemplate;
            else
                return null;
        }
    }
}
