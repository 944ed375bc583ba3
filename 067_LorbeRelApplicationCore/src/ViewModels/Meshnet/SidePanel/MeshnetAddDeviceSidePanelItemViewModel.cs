/*
 * Side panel entry for inviting a device. It shows a plus icon and a localized name kept in step
 * with the current language, and clicking it publishes a message on the UI thread to show the
 * Meshnet main window conductor.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Resources;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.SidePanel
{
    public class MeshnetAddDeviceSidePanelItemViewModel : MeshnetSidePanelItemViewModel
    {
        private readonly IEventFacade _eventFacade;
        private string _name;

        public MeshnetAddDeviceSidePanelItemViewModel(IEventFacade eventFacade,
            SidePanelGroupDescriptor groupId,
            ITranslationProvider translationProvider) : base(groupId, TranslationKeys.MeshnetInviteButton, translationProvider)
        {
            _eventFacade = eventFacade;
            LeftIconType = IconTypes.ControlGroupIcons_PlusSmall;
            Name = TranslationKeys.MeshnetInviteButton.GetValue();
            // The translation is re-read on each language change so Name stays current; the same
            // key and provider also go to the base class.
            translationProvider.ExecuteOnLanguageChanged(() =>
                Name = TranslationKeys.MeshnetInviteButton.GetValue()
            );
        }

        public string Name
        {
            get => _name;
            set => Set(ref _name, value);
        }
        /// <summary>
        /// The id is fixed, unlike device entries, whose id depends on the device type.
        /// </summary>
        public string Id => Consts.MeshnetAddDeviceSidePanelItemId;

        public override async Task Connect()
        {
            await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetMainWindowConductorMessage());
        }
    }
}
