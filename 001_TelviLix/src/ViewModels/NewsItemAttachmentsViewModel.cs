/*
 * Shows the files attached to one news item. The constructor only stores the item and starts no
 * load, so Attachments stays null until Refresh is called. Refresh re-fetches the item by Uuid and
 * then loads the files for that fresh copy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    class NewsItemAttachmentsViewModel : BaseViewModel
    {
        private NewsItem newsItem;

        public NewsItem NewsItem
        {
            get { return newsItem; }
            set { SetProperty(ref newsItem, value); }
        }

        private List<FileItem> attachments;

        public List<FileItem> Attachments
        {
            get { return attachments; }
            set { SetProperty(ref attachments, value); }
        }

        public NewsItemAttachmentsViewModel(NewsItem item)
        {
            newsItem = item;
        }

        public async override Task Refresh()
        {
            NewsItem = await NewsItem.GetAsync(newsItem.Uuid);
            Attachments = await FileItem.GetAllForModelAsync(NewsItem);
        }
    }
}
