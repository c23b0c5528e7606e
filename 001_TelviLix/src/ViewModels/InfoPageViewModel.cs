/*
 * Fetches one info page by the id given to the constructor and wraps its body in a full HTML
 * document with a system font stack. The id is stored before the background Refresh starts, since
 * Refresh reads it.
 */
using System;
using System.Threading.Tasks;
using TelviLix.Injections;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class InfoPageViewModel : BaseViewModel
    {
        private InfoPage infoPage;

        public InfoPage InfoPage
        {
            get { return infoPage; }
            set { SetProperty(ref infoPage, value); }
        }

        private string computedBodyHtml;

        public string ComputedBodyHtml
        {
            get { return computedBodyHtml; }
            set { SetProperty(ref computedBodyHtml, value); }
        }

        private string infoPageId;

        public InfoPageViewModel(string infoPageId)
        {
            this.infoPageId = infoPageId;
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            InfoPage = await InfoPage.GetAsync(infoPageId);
            var html = "<html><body style=\"font-family:'-apple-system','HelveticaNeue',Arial, Helvetica, sans-serif\">" + InfoPage.BodyHtml;
            // Each occurrence of FileItem.ASSET_PATH is replaced with the device asset path from
            // the platform's IFileHelper plus "/", so embedded asset references point at local
            // files.
            html = html.Replace(FileItem.ASSET_PATH, DependencyService.Get<IFileHelper>().GetAssetPath() + "/");

            ComputedBodyHtml = html + "</body></html>";
        }
    }
}
