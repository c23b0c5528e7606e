/*
 * Builds a menu row cell that binds its icon, title, background and an optional badge to the
 * cell's binding context, converting hex strings to colours.
 */
namespace TelviLix.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    using TelviLix.Converters;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuItemCell : ViewCell
    {
        public MenuItemCell()
        {
            InitializeComponent();

            // A fixed light grey is set first, and the CellColor binding below can replace it.
            this.stackLayout.BackgroundColor = Color.FromHex("f3f3f3");

            this.stackLayout.SetBinding(VisualElement.BackgroundColorProperty, "CellColor", converter: new HexToColorConverter());
            this.icon.SetBinding(Label.TextProperty, "IconCode");
            this.title.SetBinding(Label.TextProperty, "Title");

            this.badge.SetBinding(Label.TextProperty, "BadgeText");
            this.badgeFrame.SetBinding(VisualElement.BackgroundColorProperty, "BadgeColor", converter: new HexToColorConverter());
            // The badge frame's visibility is derived from BadgeText through
            // StringToBoolConverter.
            this.badgeFrame.SetBinding(VisualElement.IsVisibleProperty, "BadgeText", converter: new StringToBoolConverter());
        }
    }
}
