/*
 * Shows a list of schedules. The constructor creates a SchedulesViewModel, binds its Schedules
 * collection to the list and to an empty-state message, and wires pull-to-refresh to a sync
 * through the app's REST client. Tapping a row pushes a details page for smart schedules, or opens
 * the schedule's PDF in a platform viewer and logs an analytics event. The view model is
 * registered with the app's view model manager only while the page is on screen.
 */
using TelviLix.Models;
using TelviLix.ViewModels;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Schedules : FenvavelContentPage
    {
        /// <summary>
        /// The key is the Schedule model's type name, and the same key is used for both registering
        /// and removing the view model.
        /// </summary>
        private static readonly string ViewModelKey = typeof(Schedule).Name;
        private SchedulesViewModel schedulesViewModel;

        public Schedules()
        {
            InitializeComponent();

            schedulesViewModel = new SchedulesViewModel();
            BindingContext = schedulesViewModel;

            // Bind the schedules list
            schedulesOutputList.SetBinding(ListView.ItemsSourceProperty, nameof(SchedulesViewModel.Schedules));
            schedulesOutputList.ItemTapped += SchedulesOutputList_ItemTapped;
            schedulesOutputList.IsPullToRefreshEnabled = true;
            schedulesOutputList.Refreshing += async (sender, e) => {
                await App.Instance.RestClient.SyncAll(false, false);
                // EndRefresh is called after the sync completes so the pull-to-refresh spinner
                // stops.
                schedulesOutputList.EndRefresh();
            };
            // The list and the empty message bind to the same collection through the same
            // converter with opposite flags.
            schedulesOutputList.SetBinding(ListView.IsVisibleProperty, nameof(SchedulesViewModel.Schedules), converter: new Converters.ListToBoolConverter(false));
            emptyMessage.SetBinding(ListView.IsVisibleProperty, nameof(SchedulesViewModel.Schedules), converter: new Converters.ListToBoolConverter(true));
        }

        private async void SchedulesOutputList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var schedule = (Schedule)e.Item;

            if (schedule.IsSmartSchedule())
            {
                await Navigation.PushAsync(new ScheduleDetails(schedule));
            }
            else
            {
                OpenPDF(schedule);
            }
        }

        private async void OpenPDF(Schedule schedule)
        {
            var inputAttachment = await schedule.GetPDFAttachmentAsync();
            // With no attachment, nothing opens and no analytics event is logged.
            if (inputAttachment == null) return;

            var viewer = DependencyService.Get<Injections.IPdfViewer>().OpenPdf(inputAttachment.LocalFilename());
            if (viewer != null)
                await Navigation.PushAsync(new ContentPage { Content = viewer });
            // This is logged even when the viewer is null and no page was pushed.
            FIRInstance.Get().LogAnalyticsEvent("PdfSchedule_View", new Dictionary<string, object>
            {
                {"ScheduleID", schedule.Uuid},
                {"Title",  schedule.Title}
            });
        }



        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Instance.ViewModelManager.AddViewModel(ViewModelKey, schedulesViewModel);
            FIRInstance.Get().SetCurrentScreen("Schedules", "Schedules");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            App.Instance.ViewModelManager.RemoveViewModel(ViewModelKey, schedulesViewModel);
        }
    }
}
