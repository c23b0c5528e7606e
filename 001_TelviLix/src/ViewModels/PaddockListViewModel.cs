/*
 * Searches paddock locations by the text in SearchQuery. UpdateSearch stores the new query and
 * starts a background Refresh, so several searches can be running at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class PaddockListViewModel : BaseViewModel
    {
        private List<PaddockLocation> paddockLocations;

        public List<PaddockLocation> PaddockLocations
        {
            get { return paddockLocations; }
            set { SetProperty(ref paddockLocations, value); }
        }

        private string searchQuery;

        public string SearchQuery
        {
            get { return searchQuery; }
            set { SetProperty(ref searchQuery, value); }
        }

        public PaddockListViewModel()
        {
            paddockLocations = new List<PaddockLocation>();
            Task.Run(async () => await Refresh());
        }

        public void UpdateSearch(string query)
        {
            this.SearchQuery = query;
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            // The query is copied first because the final check compares it with SearchQuery.
            // Example: typing "a" then "ab" means a slow search for "a" finishes under a different
            // current query, and its results are dropped.
            var query = this.SearchQuery;
            var results = await PaddockLocation.SearchAllAsync(query);
            // A search that a newer query overtook leaves the list to that query's.
            if (query == this.SearchQuery) PaddockLocations = results;
        }
    }
}
