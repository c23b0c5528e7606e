/*
 * Shows one team and its car activities as a single list whose first entry is the team itself. The
 * constructor sets Team before starting Refresh, because Refresh reads Team.Uuid to reload the
 * team.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class TeamDetailsViewModel : BaseViewModel
    {
        private CompetitionTeam team;

        public CompetitionTeam Team
        {
            get { return team; }
            set { SetProperty(ref team, value); }
        }

        private List<CarActivity> carActivities;

        public List<CarActivity> CarActivities
        {
            get { return carActivities; }
            set { SetProperty(ref carActivities, value); }
        }

        private List<IBaseModel> items;

        public List<IBaseModel> Items
        {
            get { return items; }
            set { SetProperty(ref items, value); }
        }

        public TeamDetailsViewModel(CompetitionTeam team)
        {
            this.Team = team;
            Task.Run(() => this.Refresh());
        }

        public async override Task Refresh()
        {
            this.Team = await CompetitionTeam.GetAsync(this.Team.Uuid);
            // Uses the car number of the reloaded team, not the one passed in.
            CarActivities = await CarActivity.GetAllForCarNumAsync(Team.CarNum);

            List<IBaseModel> result = CarActivities.Cast<IBaseModel>().ToList();
            // Index 0 holds the team, and the activities follow in the order they were returned.
            result.Insert(0, this.Team);
            this.Items = result;
        }
    }
}
