/*
 * Lists your own devices for the file-sharing tab. It builds on DeviceListViewModel and adds the
 * tab's label, tooltip and badge properties. Its Filter override switches between two predicates
 * depending on ShowOnlyDevicesYouCanSendFile. ToggleDeviceFilter flips that flag and publishes an
 * on or off event. A callback registered with the translation provider keeps the tab label in the
 * current language. The documentation links are handed to the URL handler.
 */
using System.Threading.Tasks;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Resources;
using LorbeRel.Shared;
using TranslationKeys = LorbeRel.Resources.TranslationKeys;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;

public sealed class MeshnetMyFileSharingListViewModel : DeviceListViewModel, ITabItemWithBadge, ITabItem
{
    private readonly IEventFacade _eventFacade;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    /// <summary>
    /// Read once here and updated again by HandleLanguageChanged on each language switch.
    /// </summary>
    private string _tabName = TranslationKeys.MeshnetFileSharingYourDevicesTabLabel.GetValue();
    private string _tabTooltip = string.Empty;
    /// <summary>
    /// The badge starts in the Error state but hidden, so showing it only needs BadgeIsHidden to be
    /// cleared.
    /// </summary>
    private Melranex.UI.Controls.Controls.State _tabBadgeState = Melranex.UI.Controls.Controls.State.Error;
    private bool _tabBadgeIsHidden = true;
    private bool _showOnlyDevices;

    public MeshnetMyFileSharingListViewModel(
        MeshnetDeviceModelList devices,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        IMeshnetDeviceHandler meshnetDeviceHandler
    ) : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
    {
        _eventFacade = eventFacade;
        _documentationUrlsHandler = documentationUrlsHandler;
        // Registers HandleLanguageChanged so Name follows the UI language. Name's equality check
        // suppresses the notification when the text is unchanged.
        translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public override string AutomationId => "MeshnetMyFileSharingTab";

    public override string Name
    {
        get => _tabName;
        set
        {
            if (string.Equals(_tabName, value, StringComparison.Ordinal))
            {
                return;
            }

            _tabName = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Filter reads this flag each time it is evaluated, choosing FilterSelected when it is true
    /// and FilterAll otherwise.
    /// </summary>
    public bool ShowOnlyDevicesYouCanSendFile
    {
        get => _showOnlyDevices;
        set
        {
            if (_showOnlyDevices == value)
            {
                return;
            }
            _showOnlyDevices = value;
            NotifyOfPropertyChange();
        }
    }


    public string ToolTipText
    {
        get => _tabTooltip;
        set
        {
            if (string.Equals(_tabTooltip, value, StringComparison.Ordinal))
            {
                return;
            }

            _tabTooltip = value;
            NotifyOfPropertyChange();
        }
    }

    public Melranex.UI.Controls.Controls.State BadgeState
    {
        get => _tabBadgeState;
        set
        {
            if (_tabBadgeState == value)
            {
                return;
            }

            _tabBadgeState = value;
            NotifyOfPropertyChange();
        }
    }

    public bool BadgeIsHidden
    {
        get => _tabBadgeIsHidden;
        set
        {
            if (_tabBadgeIsHidden == value)
            {
                return;
            }

            _tabBadgeIsHidden = value;
            NotifyOfPropertyChange();
        }
    }

    public async void ToggleDeviceFilter()
    {
        // The flag flips before the event is chosen, so the event names the new state: false
        // becomes true and publishes the ToggledOn event.
        ShowOnlyDevicesYouCanSendFile = !ShowOnlyDevicesYouCanSendFile;
        IEvent deviceFilterEvent = ShowOnlyDevicesYouCanSendFile
            ? new ShowOnlyMyDevicesYouCanSendFileToggledOn()
            : new ShowOnlyMyDevicesYouCanSendFileToggledOff();
        await _eventFacade.Publish(deviceFilterEvent);
    }
    
    public async Task OpenHowToShareFilePage()
    {
        await _documentationUrlsHandler.OpenHowToShareFilePage();
    }
    
    public async Task OpenBenefitsOfSharingFilesPage()
    {
        // The click event is published without being awaited, so the page opens whether or not
        // publishing succeeds.
        _eventFacade.Publish(new MeshnetYourDeviceBenefitsOfFileSharingHyperlinkClicked()).SafeIgnore();
        await _documentationUrlsHandler.OpenBenefitsOfSharingFilesPage();
    }

    internal override bool Filter(MeshnetDeviceModel device)
    {
        if (ShowOnlyDevicesYouCanSendFile)
        {
            return FilterSelected(device);
        }

        return FilterAll(device);
    }

    /// <summary>
    /// The default view shows local devices that are not empty.
    /// </summary>
    internal override bool FilterAll(MeshnetDeviceModel? device) => device is not null && device.IsLocal && !device.IsEmpty;

    /// <summary>
    /// The send-capable view requires a local device whose peer allows sending files and that has a
    /// non-empty IP. A local device with an IP but PeerAllowsSendFiles false appears only in the
    /// default view, if it is not empty.
    /// </summary>
    private static bool FilterSelected(MeshnetDeviceModel? device) => device is not null
                                                                      && device.IsLocal
                                                                      && device.PeerAllowsSendFiles
                                                                           && !device.DeviceIp.IsNullOrEmpty();

    /// <summary>
    /// Reloads the tab label from the translation key for the new language.
    /// </summary>
    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        Name = TranslationKeys.MeshnetFileSharingYourDevicesTabLabel.GetValue();
    }
}
