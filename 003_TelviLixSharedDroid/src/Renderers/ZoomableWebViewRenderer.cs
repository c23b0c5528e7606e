/*
 * Renders ZoomableWebView with the Android web view's pinch zoom turned on and its on-screen zoom
 * buttons hidden.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AWebView = Android.Webkit.WebView;
using AndroidWebKit = Android.Webkit;
using TelviLix.Views.CustomRenderers;
using TelviLix.Shared.Droid.Renderers;

[assembly: ExportRenderer(typeof(ZoomableWebView), typeof(ZoomableWebViewRenderer))]
namespace TelviLix.Shared.Droid.Renderers
{
    public class ZoomableWebViewRenderer:WebViewRenderer
    {
        public ZoomableWebViewRenderer(Android.Content.Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // The zoom settings are applied on each element property change once the native
            // control exists, not at creation.
            if (Control != null)
            {
                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.DisplayZoomControls = false;
            }
        }
    }
}
