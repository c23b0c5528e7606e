/*
 * Builds the detail view of one news item: a fresh copy of the item, its main image, its
 * attachments and an HTML page combining title, body and image. The constructor only stores the
 * item, so nothing loads until Refresh runs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class NewsItemDetailsViewModel : BaseViewModel
    {
        private NewsItem newsItem;

        public NewsItem NewsItem
        {
            get { return newsItem; }
            set { SetProperty(ref newsItem, value); }
        }

        private FileItem mainImage;

        public FileItem MainImage
        {
            get { return mainImage; }
            set { SetProperty(ref mainImage, value); }
        }

        private string computedBodyHtml;

        public string ComputedBodyHtml
        {
            get { return computedBodyHtml; }
            set { SetProperty(ref computedBodyHtml, value); }
        }

        private List<FileItem> attachments;

        public List<FileItem> Attachments
        {
            get { return attachments; }
            set { SetProperty(ref attachments, value); }
        }

        public NewsItemDetailsViewModel(NewsItem item)
        {
            newsItem = item;
        }

        public async override Task Refresh()
        {
            // The item passed in supplies only its Uuid; every later step uses the reloaded copy.
            NewsItem = await NewsItem.GetAsync(newsItem.Uuid);
            MainImage = await NewsItem.GetMainImageAsync();
            Attachments = await FileItem.GetAllForModelAsync(NewsItem);

            // Load the HTML for the newsitem, localizing attachment images if they exist
            var html = "<html><body style=\"font-family:'-apple-system','HelveticaNeue',Arial, Helvetica, sans-serif\">";
            html += "<h1>"+NewsItem.Title+"</h1>";
            html += NewsItem.BodyHtml;

            if (MainImage != null)
            {
                // When the image is not yet cached, Refresh pauses one second, then builds the
                // image tag whether or not caching finished.
                if (!MainImage.IsCached)
                    await Task.Delay(1000);

                string filename = MainImage.LocalFilename(FileItem.PathModifier.ImageSetSizeMedium, true);
                // The image goes after the body text, scaled to at most the page width with its
                // aspect ratio kept.
                html += "<img style='max-width:100%; height:auto' src='" + filename + "'/>";
            }

            ComputedBodyHtml = html + "</body></html>";
        }
    }
}
