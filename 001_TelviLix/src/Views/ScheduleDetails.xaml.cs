/*
 * Shows one schedule's items in a grouped ListView bound to a ScheduleViewModel built in the
 * constructor. The constructor also marks the schedule seen and saves it on a background task that
 * is not awaited. OnAppearing registers the view model, logs the screen and viewing event, and
 * subscribes to header caret messages that toggle a group's expansion. OnDisappearing undoes the
 * registration and the subscription.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using TelviLix.Models;
using TelviLix.ViewModels;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScheduleDetails : FenvavelContentPage
    {
        public ScheduleDetails()
        {
            InitializeComponent();
        }

        public ScheduleDetails(Schedule schedule) : this()
        {
            Title = schedule.Title;

            scheduleVM = new ScheduleViewModel(schedule);
            groupedScheduleItems.BindingContext = scheduleVM;
            // The path is resolved by name against scheduleVM at runtime, so renaming the property
            // silently empties the list.
            groupedScheduleItems.SetBinding(ListView.ItemsSourceProperty, "ScheduleGroupings");

            groupedScheduleItems.IsGroupingEnabled = true;
            groupedScheduleItems.ItemSelected += GroupedScheduleItems_ItemSelected;

            // The page opens without waiting for this save to finish.
            Task.Run(async () => {
                schedule.Seen = true;
                await App.Instance.Database.Upsert(schedule, true, false);
            });
        }

        /// <summary>
        /// Clearing the selection keeps tapped rows from staying highlighted and lets the same row
        /// fire again.
        /// </summary>
        private void GroupedScheduleItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, scheduleVM);
            App.Instance.ViewModelManager.AddViewModel(typeof(ScheduleDay).Name, scheduleVM);

            FIRInstance.Get().SetCurrentScreen("ScheduleDetails", "ScheduleDetails");

            FIRInstance.Get().LogAnalyticsEvent("SmartSchedule_View", new Dictionary<string, object>{
                { "ScheduleID", scheduleVM.CurrentSchedule.Uuid },
                { "Title", scheduleVM.CurrentSchedule.Title }
            });

            MessagingCenter.Subscribe<ScheduleGroupHeader, string>(this, "CaretPressed", (sender, title) =>
            {
                scheduleVM.ToggledGroupingExpansion(title);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, scheduleVM);
            App.Instance.ViewModelManager.RemoveViewModel(typeof(ScheduleDay).Name, scheduleVM);

            // Pairing this with the subscribe in OnAppearing keeps a hidden page from toggling
            // groups.
            MessagingCenter.Unsubscribe<ScheduleGroupHeader, string>(this, "CaretPressed");
        }

        private ScheduleViewModel scheduleVM;
        private static readonly string ViewModelKey = typeof(ScheduleItem).Name;
    }
}
