/*
 * Shows a titled page that loads a URL in a web view. Any navigation to a URL that SeriesGlobals
 * does not treat as internal is cancelled and opened in the device browser instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TelviLix.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : FenvavelContentPage
    {
        public WebViewPage(string title, string url)
        {
            InitializeComponent();
            Title = title;
            webView.Navigating += (s, e) =>
            {
                if (!SeriesGlobals.IsUrlInternal(e.Url))
                {
                    e.Cancel = true;
                    // If the URL cannot be parsed or opened, the error goes to the console and the
                    // navigation stays cancelled.
                    try
                    {
                        var uri = new Uri(e.Url);
                        Device.OpenUri(uri);
                    }
                    catch(Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
            };

            webView.Source = url;
        }
    }
}
