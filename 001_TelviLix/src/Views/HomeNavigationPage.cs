/*
 * Wraps the root page in a navigation stack with the series bar colours, and keeps LogoIsVisible
 * true only while the stack holds just the root page, recomputing it after each push, pop or
 * pop-to-root.
 */
using Xamarin.Forms;

namespace TelviLix.Views
{
    public class HomeNavigationPage : NavigationPage
    {
        const string backButtonTitle = "Back";
        public static readonly BindableProperty LogoIsVisibleProperty =
            BindableProperty.Create("LogoIsVisible", typeof(bool), typeof(HomeNavigationPage), true, BindingMode.OneWay);

        public bool LogoIsVisible
        {
            get { return (bool)GetValue(LogoIsVisibleProperty); }
            set { SetValue(LogoIsVisibleProperty, value); }
        }

        public HomeNavigationPage(Page root) : base(root)
        {
            this.BarBackgroundColor = SeriesGlobals.PrimaryColor;
            this.BarTextColor = Color.White;
            SetBackButtonTitle(root, backButtonTitle);
            this.Pushed += OnStackChanged;
            this.Popped += OnStackChanged;
            this.PoppedToRoot += OnStackChanged;
        }

        /// <summary>
        /// Count 1 means only the root is shown; after pushing one page Count is 2 and the logo
        /// hides.
        /// </summary>
        void OnStackChanged(object sender, System.EventArgs e) => LogoIsVisible = Navigation.NavigationStack.Count == 1;
    }
}
