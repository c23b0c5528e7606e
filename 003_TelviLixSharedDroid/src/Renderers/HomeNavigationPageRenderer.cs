/*
 * Renders the home navigation page on Android with a centered text logo in the toolbar. When the
 * toolbar view is added, OnViewAdded creates a text view in the icon font, sizes it per series
 * code and sets the series logo title. OnElementPropertyChanged and OnElementChanged then keep its
 * visibility in step with the page's LogoIsVisible. The toolbar and text view are kept in fields
 * so later calls can hide or remove the same view.
 */
using System;
using Android.Content;
using TelviLix.Shared.Droid.Renderers;
using TelviLix.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: ExportRenderer(typeof(HomeNavigationPage), typeof(HomeNavigationPageRenderer))]
namespace TelviLix.Shared.Droid.Renderers
{
    public class HomeNavigationPageRenderer : NavigationPageRenderer
    {
        private Android.Support.V7.Widget.Toolbar toolbar;
        private Context context;
        private Android.Support.V7.Widget.AppCompatTextView textView;

        public HomeNavigationPageRenderer(Context context) : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// Runs for every child view added. Only a Toolbar triggers the logo, and each such toolbar
        /// gets a new text view that replaces the references held in the fields.
        /// </summary>
        public override void OnViewAdded(Android.Views.View child)
        {
            base.OnViewAdded(child);

            if (child is Android.Support.V7.Widget.Toolbar childToolbar)
            {
                toolbar = childToolbar;
                textView = new Android.Support.V7.Widget.AppCompatTextView(context);
                // Removing the #Regular suffix leaves the asset file path that CreateFromAsset
                // needs.
                var font = IconFont.Font.Replace("#Regular", "");
                textView.Typeface = Android.Graphics.Typeface.CreateFromAsset(context.ApplicationContext.Assets, font);

                // Adjust text size to accomodate longer strings
                switch (SeriesGlobals.SeriesCode)
                {
                    // Sizes are in scaled pixels: 24 for ADC, BAJA, FSAE and AERO, 14 for ETS and
                    // 13 for MFWD. Any other series keeps the text view's default size.
                    case SeriesGlobals.SeriesCodes.ADC:
                        textView.TextSize = 24;
                        break;
                    case SeriesGlobals.SeriesCodes.BAJA:
                        textView.TextSize = 24;
                        break;
                    case SeriesGlobals.SeriesCodes.FSAE:
                        textView.TextSize = 24;
                        break;
                    case SeriesGlobals.SeriesCodes.AERO:
                        textView.TextSize = 24;
                        break;
                    case SeriesGlobals.SeriesCodes.ETS:
                        textView.TextSize = 14;
                        break;
                    case SeriesGlobals.SeriesCodes.MFWD:
                        textView.TextSize = 13;
                        break;
                    default: break;
                }


                textView.Text = SeriesGlobals.SeriesLogoNavTitle;
                textView.SetTextColor(Android.Graphics.Color.White);
                var gravity = Android.Views.GravityFlags.Center;
                // Wrap-content width and height with Center gravity keep the title centered in the
                // toolbar rather than placed at its start.
                textView.LayoutParameters = new Android.Support.V7.Widget.Toolbar.LayoutParams(Android.Support.V7.Widget.Toolbar.LayoutParams.WrapContent, Android.Support.V7.Widget.Toolbar.LayoutParams.WrapContent, (int)gravity);

                var element = Element as HomeNavigationPage;
                // When Element isn't a HomeNavigationPage, visibility keeps its default until a
                // later property or element change sets it.
                if (element != null) textView.Visibility = element.LogoIsVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

                toolbar.AddView(textView);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            var element = sender as HomeNavigationPage;
            // Any property change on the page reapplies LogoIsVisible, not only a change to that
            // property; a sender that isn't a HomeNavigationPage is ignored.
            if (element != null) textView.Visibility = element.LogoIsVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            if (e.OldElement != null)
            {
                // Takes the old page's logo view off the toolbar; the visibility set below for a
                // new page applies to that same text view object.
                toolbar.RemoveView(textView);
            }

            if (e.NewElement != null)
            {
                var element = e.NewElement as HomeNavigationPage;
                if (element != null) textView.Visibility = element.LogoIsVisible ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            }

        }
    }
}
