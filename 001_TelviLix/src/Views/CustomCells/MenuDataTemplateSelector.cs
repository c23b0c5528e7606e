/*
 * Chooses the cell template for each menu list entry. A null entry gets the header used when there
 * is no competition, a Competition gets the full header, a MenuItem gets an item cell, and any
 * other entry gets no template.
 */
using Xamarin.Forms;

namespace TelviLix.Views.CustomCells
{
    public class MenuDataTemplateSelector : DataTemplateSelector
    {
        readonly DataTemplate MenuHeaderCellTemplate;
        readonly DataTemplate MenuHeaderNoCompCellTemplate;
        readonly DataTemplate MenuItemCellTemplate;

        /// <summary>
        /// Each template is built once here, and every call returns one of these same instances.
        /// </summary>
        public MenuDataTemplateSelector()
        {
            MenuHeaderCellTemplate = new DataTemplate(typeof(MenuHeaderCell));
            MenuHeaderNoCompCellTemplate = new DataTemplate(typeof(MenuHeaderNoCompsCell));
            MenuItemCellTemplate = new DataTemplate(typeof(MenuItemCell));
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item == null)
                return MenuHeaderNoCompCellTemplate;

            if (item is Models.Competition)
                return MenuHeaderCellTemplate;


            if (item is Models.MenuItem)
                return MenuItemCellTemplate;

            return null;
        }
    }
}
