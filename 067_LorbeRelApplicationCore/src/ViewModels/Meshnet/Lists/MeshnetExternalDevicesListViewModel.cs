/*
 * Shows the external (non-local) Meshnet devices as a tab. It reuses the base device list with the
 * local-device flag set to false, takes its tab name from a translation key, and refreshes that
 * name when the language changes. Mouse-wheel previews are handed to a shared view helper.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Lists
{
    /// <summary>
    /// ShowIcon and IconType are plain settable properties; nothing here reads them.
    /// </summary>
    public class MeshnetExternalDevicesListViewModel : MeshnetDevicesListBaseViewModel, ITabItem
    {
        public bool ShowIcon { get; set; }
        public IconTypes IconType { get; set; }

        /// <summary>
        /// The empty setter means the name always comes from the current translation, and any
        /// assignment, for example from a tab control, has no effect.
        /// </summary>
        public string Name
        {
            get => TranslationKeys.ExternalDevicesDescription.GetValue();
            set { }
        }

        public MeshnetExternalDevicesListViewModel(IMeshnetService meshnetService,
            IMeshnetServiceDevices meshnetServiceDevices,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IMapper mapper,
            IMessageBoxesHandler messageBoxesHandler,
            IMeshnetErrorInformer meshnetErrorInformer,
            ITranslationProvider translationProvider,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IExitNodesServers servers,
            ISharedFeatureConfig sharedFeatureConfig)
            : base(
                false,
                meshnetService,
                meshnetServiceDevices,
                eventFacade,
                appSettingsManager,
                mapper,
                messageBoxesHandler,
                meshnetErrorInformer,
                vpnConnection,
                uiVpnConnection,
                servers,
                sharedFeatureConfig)
        {
            // After a language change, both Name and DisplayName raise change notifications, so
            // bound headers re-read the translated text.
            translationProvider.ExecuteOnLanguageChanged(
                () =>
                {
                    NotifyOfPropertyChange(() => Name);
                    NotifyOfPropertyChange(() => DisplayName);
                });
        }

        /// <summary>
        /// The wheel event goes to MeshnetViewHelpers.BubbleUpMouseWheelEvent. The awaited
        /// completed task only gives the method the Task-returning shape it declares.
        /// </summary>
        public async Task HandlePreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            MeshnetViewHelpers.BubbleUpMouseWheelEvent(sender, e);
            await Task.CompletedTask;
        }
    }
}
