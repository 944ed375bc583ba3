/*
 * Chooses a data template for each server dropdown entry by checking the type of view model held
 * by the enclosing ComboBoxItem. When no ComboBoxItem is found above the container, as for the
 * closed box's selection display, SelectedTemplate is used. Separator rows also have their
 * container disabled as a side effect of template selection.
 */
using System.Windows;
using System.Windows.Controls;
using LorbeRel.Application.Core.ViewModels.Servers;
using ObteMex.Misc;

namespace LorbeRel.Views.Servers.Controls
{
    public class ServerDropdownItemDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SelectedTemplate { get; set; }
        public DataTemplate RegionTemplate { get; set; }
        public DataTemplate ServersTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate BestServerTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            ComboBoxItem parent = container.GetParentOfType<ComboBoxItem>();

            if (parent == null)
                return SelectedTemplate;

            if (parent.Content is ServersPopupServersSeparatorViewModel || parent.Content is ServersPopupRegionSeparatorViewModel)
            {
                // Disabling the container keeps separator rows from being selected or focused.
                parent.IsEnabled = false;
                return SeparatorTemplate;
            }

            if (parent.Content is ServersPopupServerRowViewModel)
            {
                return ServersTemplate;
            }

            if (parent.Content is ServersPopupFastestRegionViewModel || parent.Content is ServersPopupFastestServerViewModel)
            {
                return BestServerTemplate;
            }

            // Any other content, including null, falls through to RegionTemplate.
            return RegionTemplate;
        }
    }
}
