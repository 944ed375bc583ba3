/*
 * Side panel entry, shown with an add icon, that offers turning meshnet on or opening the
 * device-linking flow. It holds the current MeshnetState and an in-progress flag as
 * change-notifying properties seeded from the constructor. It announces its translated Name again
 * when the language changes. TurnOnMeshnet marks the state as changing before it publishes
 * analytics and starts meshnet through IMeshnetStateController. Dispose removes the language
 * handler before base cleanup.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet.SidePanel;

public class MeshnetAddDeviceSidePanelItemViewModel : MeshnetSidePanelItemViewModel
{
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    private readonly IMeshnetStateController _meshnetStateController;
    private bool _isMeshnetStateChanging;
    private MeshnetState _meshnetState;

    public MeshnetAddDeviceSidePanelItemViewModel(
        IEventFacade eventFacade,
        SidePanelGroupDescriptor groupId,
        ITranslationProvider translationProvider,
        IMeshnetStateController meshnetStateController,
        MeshnetState meshnetState,
        bool isMeshnetStateChanging)
        : base(groupId, TranslationKeys.GetNewDevicesFootItem, translationProvider)
    {
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        _meshnetStateController = meshnetStateController;

        LeftIconType = IconTypes.Add;
        // This registration is released in Dispose; the two calls must stay paired.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        MeshnetState = meshnetState;
        IsMeshnetStateChanging = isMeshnetStateChanging;
    }

    /// <summary>
    /// The value is looked up on every read, so after a change notification it yields text for the
    /// new language.
    /// </summary>
    public string Name => TranslationKeys.GetNewDevicesFootItem.GetValue();

    public string Id => Consts.MeshnetAddDeviceSidePanelItemId;

    public bool IsMeshnetStateChanging
    {
        get => _isMeshnetStateChanging;
        set
        {
            if (_isMeshnetStateChanging == value)
            {
                return;
            }

            _isMeshnetStateChanging = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetState MeshnetState
    {
        get => _meshnetState;
        set
        {
            if (_meshnetState == value)
            {
                return;
            }

            _meshnetState = value;
            NotifyOfPropertyChange();
        }
    }

    private void HandleLanguageChanged(object sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Name));
    }

    public async Task TurnOnMeshnet()
    {
        // Set first, so the view reflects the change before any awaited work; this method never
        // clears it.
        IsMeshnetStateChanging = true;

        await _eventFacade.PublishAsync(
            new AnalyticsEvent(UIAnalyticItemType.Button, "on", "sidepanel"));
        // Unlike the awaited analytics event above, this toggle event is not awaited, so Start is
        // not delayed by it.
        _eventFacade.PublishAsync(new MeshnetToggledOn()).SafeIgnore();
        await _meshnetStateController.Start(true);
    }

    public async Task LearnMore()
    {
        // Registers ShowMeshnetLinkDeviceWindow as a follow-up tied to ShowMeshnetMainWindow, with
        // a predicate that accepts every instance. It is awaited before the main-window message is
        // published, so the registration already exists when that message goes out.
        await _eventFacade.PublishAfter<ShowMeshnetMainWindow, ShowMeshnetLinkDeviceWindow>(s => true);
        await _eventFacade.PublishAsync(new ShowMeshnetMainWindow());
    }

    public override void Dispose()
    {
        // Matches the registration made in the constructor.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);

        base.Dispose();
    }
}
