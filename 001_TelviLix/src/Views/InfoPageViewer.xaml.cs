/*
 * Displays one info page by binding a WebView's HTML and the page title to a view model built from
 * the page's Uuid. Given only an id, the page shows a placeholder while a background task reads
 * local storage, calls the server on a miss and reads storage again, then swaps the WebView back
 * on the main thread. Links that are not internal are cancelled in the WebView and opened by the
 * system. Each time the page appears, the view model is refreshed, registered with the manager and
 * logged; it is unregistered on disappearing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TelviLix.Models;
using TelviLix.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TelviLix.Utils;

namespace TelviLix.Views
{
  /// <summary>
  /// Shows a single info page in a WebView. Links that are not internal are opened externally.
  /// </summary>
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class InfoPageViewer : FenvavelContentPage
  {
    private InfoPageViewModel infoPageViewModel = null;

    public InfoPageViewer()
    {
      InitializeComponent();
    }

    public InfoPageViewer(string infoPageId) : this()
    {
      // Replaces the WebView as content until FetchInfoPage puts it back.
      Content = UIHelper.PlaceholderLabel("Loading...");
      Task.Run(() => FetchInfoPage(infoPageId));
    }

    public InfoPageViewer(InfoPage infoPage) : this()
    {
      InitWithInfoPage(infoPage);
    }

    private async Task FetchInfoPage(string infoPageId)
    {
      var infoPage = await TelviLix.Models.InfoPage.GetAsync(infoPageId);
      if (infoPage == null)
      {
        // Fetch it from the server.
        await App.Instance.RestClient.GetEndpoint(TelviLix.Models.InfoPage.InfoPageRestEndpoint(infoPageId), true);
        // Storage is read again after the server call; a null result here reaches
        // InitWithInfoPage, which shows the error label.
        infoPage = await TelviLix.Models.InfoPage.GetAsync(infoPageId);
      }

      // This runs from Task.Run, so the content and bindings are changed on the main thread.
      Device.BeginInvokeOnMainThread(() =>
      {
        Content = webView;
        InitWithInfoPage(infoPage);
      });
    }
    
    private void InitWithInfoPage(TelviLix.Models.InfoPage infoPage)
    {
      if (infoPage == null)
      {
        Content = UIHelper.PlaceholderLabel("Error loading info page. Back out and try to open this page again.");
        return;
      }
      
      infoPageViewModel = new InfoPageViewModel(infoPage.Uuid);

      BindingContext = infoPageViewModel;

      var htmlSource = new HtmlWebViewSource();
      htmlSource.SetBinding(HtmlWebViewSource.HtmlProperty, "ComputedBodyHtml");
      webView.Source = htmlSource;

      SetBinding(TitleProperty, new Binding("InfoPage.Title"));

      // We intercept all WebView navigation events.
      // https://docs.microsoft.com/en-us/xamarin/xamarin-forms/user-interface/webview#intercepting-web-navigation
      webView.Navigating += (object s, WebNavigatingEventArgs e) =>
      {
        // Internal URLs load in place; any other is cancelled even when opening fails, since a
        // malformed URL throws from the Uri constructor and is only logged.
        if (!SeriesGlobals.IsUrlInternal(e.Url))
        {
          try
          {
            var uri = new Uri(e.Url);
            Device.OpenUri(uri);
          }
          catch (Exception ex)
          {
            Console.WriteLine(ex);
          }

          e.Cancel = true;
        }
      };

      // OnAppearing attaches a page that is not showing yet, so each visit attaches once.
      if (Visible) Task.Run(AttachViewModel);
    }

    private async Task AttachViewModel()
    {
      // Returns early when OnAppearing fires before FetchInfoPage has built the view model.
      if (infoPageViewModel == null) return;
      await infoPageViewModel.Refresh();
      if (infoPageViewModel.InfoPage != null)
      {
        App.Instance.ViewModelManager.AddViewModel(infoPageViewModel.InfoPage.Uuid, infoPageViewModel);
        FIRInstance.Get().LogAnalyticsEvent("InfoPage_View",
          new Dictionary<string, object>()
          {
            {"InfoPageID", infoPageViewModel.InfoPage.Uuid},
            {"Title", infoPageViewModel.InfoPage.Title}
          });

      }
    }

    protected override void OnAppearing()
    {
      base.OnAppearing();
      Task.Run(AttachViewModel);
      FIRInstance.Get().SetCurrentScreen("InfoPageViewer", "InfoPageViewer");
    }

    protected override void OnDisappearing()
    {
      base.OnDisappearing();
      // Removes the view model only under the same non-null InfoPage condition that
      // AttachViewModel used to add it.
      if (infoPageViewModel?.InfoPage != null) App.Instance.ViewModelManager.RemoveViewModel(infoPageViewModel.InfoPage.Uuid, infoPageViewModel);
    }
  }
}
