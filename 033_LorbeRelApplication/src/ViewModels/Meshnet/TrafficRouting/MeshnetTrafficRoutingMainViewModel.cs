/*
 * Screen model for the meshnet traffic routing page that holds its tab container and device
 * details view models and shows them under a breadcrumb trail. Both child view models are injected
 * and never replaced, while the parent crumb, title and status raise change notifications for
 * binding.
 */
using System.ComponentModel;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Navigation;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Meshnet.TrafficRouting
{
    public class MeshnetTrafficRoutingMainViewModel : Screen, IBreadcrumb, INotifyPropertyChanged
    {
        private IBreadcrumb _parentCrumb;
        private string _status = string.Empty;

        public IBreadcrumb ParentCrumb
        {
            get => _parentCrumb;
            set
            {
                // object.Equals also handles a null crumb on either side; the notification is
                // raised only on a real change.
                if (Equals(_parentCrumb, value))
                {
                    return;
                }

                _parentCrumb = value;
                NotifyOfPropertyChange(nameof(ParentCrumb));
            }
        }

        public MeshnetTrafficRoutingTabContainerViewModel TrafficRoutingTabContainer { get; }
        public MeshnetDeviceDetailsViewModel MeshnetDeviceDetailsViewModel { get; }

        public string Title
        {
            // The title always comes from the translation table, so it follows the current
            // language on every read.
            get => TranslationKeys.MeshnetTrafficRouting.GetValue();

            // Nothing is stored here; when a different value is assigned, the setter only raises a
            // notification so bindings re-read the translated text.
            set
            {
                if (string.Equals(Title, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Title));
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                // Ordinal comparison, so a value that differs only by case still counts as a
                // change.
                if (string.Equals(_status, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _status = value;
                NotifyOfPropertyChange(nameof(Status));
            }
        }

        public MeshnetTrafficRoutingMainViewModel(
            MeshnetTrafficRoutingTabContainerViewModel trafficRoutingTabContainer,
            MeshnetDeviceDetailsViewModel meshnetDeviceDetailsViewModel)
        {
            TrafficRoutingTabContainer = trafficRoutingTabContainer;
            MeshnetDeviceDetailsViewModel = meshnetDeviceDetailsViewModel;
        }
    }
}
