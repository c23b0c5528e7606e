using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TelviLix.ViewModels
{
    /// <summary>
    /// Manages any Refresh'able BaseViewModels for pull-to-refresh functionality
    /// </summary>
    public class ViewModelManager
    {
        // The dictionary key is a topic for the type of VMs to be refreshed
        // For example, teams details pages would be "teams", news feed would be "news", etc
        // The associated value is a list of active VMs for any given topic
        private Dictionary<string, List<BaseViewModel>> ActiveViewModels;

        public ViewModelManager()
        {
            ActiveViewModels = new Dictionary<string, List<BaseViewModel>>();
        }

        public void AddViewModel(string key, BaseViewModel vm)
        {
            if (ActiveViewModels.ContainsKey(key))
            {
                ActiveViewModels[key].Add(vm);
            }
            else
            {
                ActiveViewModels[key] = new List<BaseViewModel>();
                ActiveViewModels[key].Add(vm);
            }
        }

        public void RemoveViewModel(string key, BaseViewModel vm)
        {
            // remove in place, do not reset entire list
            if (ActiveViewModels.ContainsKey(key))
            {
                ActiveViewModels[key].Remove(vm);
            }
        }

        public void RefreshAllActive()
        {
            // iterate over every list, refreshing every associate VM
            foreach (KeyValuePair<string, List<BaseViewModel>> entry in ActiveViewModels)
            {
                foreach(BaseViewModel vm in entry.Value)
                    Task.Run(vm.Refresh);
            }
        }

        public void RefreshForKey(string key)
        {
            if (ActiveViewModels.ContainsKey(key))
            {
                System.Diagnostics.Debug.WriteLine("Refreshing VMs matching: " + key);
                var vms = ActiveViewModels[key];
                foreach (var vm in vms)
                    Task.Run(vm.Refresh);
            }
        }
    }
}
