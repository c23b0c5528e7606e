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
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if(item as CarActivity != null)
                return TeamDetailsCellTemplate;
            else if(item as CompetitionTeam != null)
                return TeamDetailsHeaderTemplate;
            else
                return null;
        }
    }
}
