/*
 * Loads all competition teams and keeps them in the order of the sorting method last chosen.
 * SortTeams records the method before sorting, so each background Refresh reapplies the same order
 * to freshly loaded data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class CompetitionTeamViewModel : BaseViewModel
    {
        private List<CompetitionTeam> competitionTeams;

        public List<CompetitionTeam> CompetitionTeams
        {
            get { return competitionTeams; }
            set { SetProperty(ref competitionTeams, value); }
        }

        private SortingMethod currentSortingMethod = SortingMethod.TeamNumber;

        public CompetitionTeamViewModel()
        {
            competitionTeams = new List<CompetitionTeam>();
            Task.Run(async () => await Refresh());
        }

        public void SortTeams(SortingMethod sortingMethod)
        {
            this.currentSortingMethod = sortingMethod;
            switch (sortingMethod)
            {
                case SortingMethod.TeamNumber:
                    // LINQ sorts are stable, so the second sort orders by descending Favorite
                    // while ties keep the car-number order. For a bool, favorites come first and
                    // each block stays by ascending CarNum.
                    CompetitionTeams = CompetitionTeams.OrderBy(x => x.CarNum).OrderByDescending(x => x.Favorite).ToList();
                    break;
                case SortingMethod.SchoolName:
                    CompetitionTeams = CompetitionTeams.OrderBy(x => x.SchoolName).OrderByDescending(x => x.Favorite).ToList();
                    break;
            }
        }

        public override async Task Refresh()
        {
            CompetitionTeams = await CompetitionTeam.GetAllAsync();
            this.SortTeams(this.currentSortingMethod);
        }

        public enum SortingMethod
        {
            TeamNumber,
            SchoolName,
        }
    }
}
