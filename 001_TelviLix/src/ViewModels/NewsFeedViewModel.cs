/*
 * Holds the published news items and the currently selected competition, both filled by a
 * background Refresh started in the constructor. Refresh loads the news first and then the
 * competition, so the two properties update one after the other.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class NewsFeedViewModel : BaseViewModel
    {
        private List<NewsItem> newsItems;

        public List<NewsItem> NewsItems
        {
            get { return newsItems; }
            set { SetProperty(ref newsItems, value); }
        }

        private Competition selectedCompetition;

        public Competition SelectedCompetition
        {
            get { return selectedCompetition; }
            set { SetProperty(ref selectedCompetition, value); }
        }

        public NewsFeedViewModel()
        {
            newsItems = new List<NewsItem>();
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            NewsItems = await NewsItem.GetPublishedAsync();
            this.SelectedCompetition = await Competition.GetSelectedAsync();
        }
    }
}
