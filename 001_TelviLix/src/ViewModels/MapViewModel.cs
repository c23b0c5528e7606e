/*
 * Holds the published maps. The constructor starts with an empty list and a background Refresh
 * that replaces it with the result of Map.GetAllPublishedAsync.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    public class MapViewModel : BaseViewModel
    {
        private List<Map> maps;

        public List<Map> Maps
        {
            get { return maps; }
            set { SetProperty(ref maps, value); }
        }

        public MapViewModel()
        {
            this.maps = new List<Map>();
            Task.Run(async () => await Refresh());
        }

        public async override Task Refresh()
        {
            Maps = await Map.GetAllPublishedAsync();
        }
    }
}
