/*
 * Adds a bindable string AssetPath property to the Forms WebView. It defaults to null, binds
 * two-way, and is stored through the bindable-property system.
 */
namespace TelviLix.Views.CustomRenderers
{
    public class ZoomableWebView :  Xamarin.Forms.WebView
    {
        public static readonly Xamarin.Forms.BindableProperty AssetPathProperty =
            Xamarin.Forms.BindableProperty.Create(nameof(AssetPath), typeof(string), typeof(ZoomableWebView), null, Xamarin.Forms.BindingMode.TwoWay);

        public string AssetPath
        {
            get => (string)GetValue(AssetPathProperty);
            set => SetValue(AssetPathProperty, value);
        }
    }
}
