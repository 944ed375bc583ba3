/*
 * Picks one of four item templates from the interfaces an item implements and from which parts it
 * shows.
 */
using System.Windows;
using System.Windows.Controls;

namespace Melranex.UI.Controls.Controls.Lists
{
    internal class ListItemTemplateSelector : DataTemplateSelector
    {
        public DataTemplate PlainListEntryTemplate { get; set; }

        public DataTemplate ListItemWithIconTemplate { get; set; }

        public DataTemplate ListItemWithIconAndButtonTemplate { get; set; }

        public DataTemplate IconOnlyListEntryTemplate { get; set; }

        /// <summary>
        /// IListEntryWithButton is tested first. Such an item gets IconOnlyListEntryTemplate when
        /// it shows only the left icon, its text is null or whitespace and its Button is null or
        /// not Visible; otherwise it gets ListItemWithIconAndButtonTemplate. Other IListEntry items
        /// use the same test without the button check, falling back to ListItemWithIconTemplate.
        /// Null and any other item get PlainListEntryTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var buttonItem = item as IListEntryWithButton;
            var listEntry = item as IListEntry;
            return buttonItem != null
                ? buttonItem.ShowLeftIcon && !buttonItem.ShowRightIcon &&
                  string.IsNullOrWhiteSpace(buttonItem.Text)
                  && (buttonItem.Button == null || buttonItem.Button.Visibility != Visibility.Visible)
                    ? IconOnlyListEntryTemplate
                    : ListItemWithIconAndButtonTemplate
                : listEntry != null
                    ? listEntry.ShowLeftIcon && !listEntry.ShowRightIcon &&
                      string.IsNullOrWhiteSpace(listEntry.Text)
                        ? IconOnlyListEntryTemplate
                        : ListItemWithIconTemplate
                    : PlainListEntryTemplate;
        }
    }
}
