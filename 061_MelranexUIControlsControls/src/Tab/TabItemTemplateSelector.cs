/*
 * Chooses a tab item's template from three settable templates, by which badge interface the item
 * implements.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Tab
{
    public class TabItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTabItemTemplate { get; set; }
        public DataTemplate TabHeaderWithIconBadgeTemplate { get; set; }
        public DataTemplate TabHeaderWithNumberBadgeTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The number-badge check comes first, so an item implementing both interfaces gets the
            // number-badge template; any other item, null included, gets the default, which is
            // itself null if never set.
            return item is ITabItemWithNumberBadge
                ? TabHeaderWithNumberBadgeTemplate
                : item is ITabItemWithBadge
                    ? TabHeaderWithIconBadgeTemplate
                    : DefaultTabItemTemplate;
        }
    }
}
