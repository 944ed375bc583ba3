/*
 * Drives a card that shows meshnet state: whether meshnet is on, whether received invites or
 * incoming transfers are waiting, which subtitle key to show, and where a click leads.
 * Availability comes from IMeshnetAvailabilityChecker on initialize and activate, and on/off comes
 * from MeshnetStateEvent; each activation or event reruns SetValues. SetValues first computes
 * Status from the invite service and the pending transfer sessions, then derives the badge flag
 * and the subtitle from that Status. A click logs an analytics item tagged with the subclass's
 * AnalyticsFromReference and opens either the file-sharing or the meshnet main tab.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Enums;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.DalroFen.Common;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Zones;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Meshnet.SecuritySuite;

public class MeshnetSecuritySuiteCardViewModelBase : Screen, IInitializeAware, IActivateAware,
IZoneState<SecuritySuiteZoneViewState>,
IAvailabilityState,
IEventHandler<MeshnetStateEvent>
{
    /// <summary>
    /// Used both as the analytics item name and as the default navigation target.
    /// </summary>
    private const string MeshnetNavigationUri = "meshnet";
    private const string FileSharingNavigationUri = "fileSharing";
    private readonly IMeshnetAvailabilityChecker _meshnetAvailabilityChecker;
    private readonly IMeshnetServiceInvites _serviceInvites;
    private readonly INavigator _navigator;
    private readonly ITransfersEntities _transferEntities;
    private readonly IBridaLiaUiEvents _events;
    private bool _hasPendingInvitations;
    private bool _hasPendingFiles;
    private IAsyncRelayCommand _onClickCommand;
    private MeshnetSecuritySuiteCardStatus _status;
    /// <summary>
    /// Starts at the "on" subtitle and keeps it until SetSubtitle runs with the card available.
    /// </summary>
    private TranslationKeys _subtitle = TranslationKeys.MeshnetSecuritySuiteCardSubtitleOn;
    private bool _isOn;
    /// <summary>
    /// Treated as available until OnInitialize asks the availability checker.
    /// </summary>
    private bool _isAvailable = true;

    /// <summary>
    /// Mirrors IsAvailable for the zone, and is updated at the same points.
    /// </summary>
    public SecuritySuiteZoneViewState ViewState { get; } = new SecuritySuiteZoneViewState();

    /// <summary>
    /// True only when invites and incoming files are both pending; it then becomes the ActionNeeded
    /// status.
    /// </summary>
    public bool IsActionNeeded => HasPendingInvitations && HasPendingFiles;

    public bool HasPendingInvitations
    {
        get { return _hasPendingInvitations; }
        private set
        {
            if (_hasPendingInvitations == value)
            {
                return;
            }

            _hasPendingInvitations = value;

            // IsActionNeeded is computed and has no setter of its own, so both flag setters must
            // raise its change notification.
            NotifyOfPropertyChange(nameof(IsActionNeeded));
            NotifyOfPropertyChange();
        }
    }

    public bool HasPendingFiles
    {
        get { return _hasPendingFiles; }
        private set
        {
            if (_hasPendingFiles == value)
            {
                return;
            }

            _hasPendingFiles = value;

            NotifyOfPropertyChange(nameof(IsActionNeeded));
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand OnClickCommand
    {
        get => _onClickCommand;
        protected set
        {
            if (Equals(_onClickCommand, value))
            {
                return;
            }

            _onClickCommand = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetSecuritySuiteCardStatus Status
    {
        get => _status;
        private set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            this.NotifyOfPropertyChange();
        }
    }

    public TranslationKeys Subtitle
    {
        get { return _subtitle; }
        private set
        {
            if (_subtitle == value)
            {
                return;
            }

            _subtitle = value;
            this.NotifyOfPropertyChange();
        }
    }

    public bool IsOn
    {
        get { return _isOn; }
        set
        {
            if (_isOn == value)
            {
                return;
            }

            _isOn = value;
            NotifyOfPropertyChange();
        }
    }

    protected virtual string AnalyticsFromReference => string.Empty;

    public bool IsAvailable
    {
        get { return _isAvailable; }
        set
        {
            if (_isAvailable == value)
            {
                return;
            }

            _isAvailable = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetSecuritySuiteCardViewModelBase(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IMeshnetServiceInvites serviceInvites,
        ITransfersEntities transferEntities,
        IBridaLiaUiEvents events,
        INavigator navigator)
    {
        _meshnetAvailabilityChecker = meshnetAvailabilityChecker;
        _serviceInvites = serviceInvites;
        _transferEntities = transferEntities;
        _events = events;
        _navigator = navigator;

        // Built once here; OnClick reads Status at click time, so the command never needs
        // rebuilding.
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Sets availability only; status values are first computed on activation.
    /// </summary>
    public Task OnInitialize(CancellationToken ct)
    {
        bool shouldMeshnetBeShown = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        IsAvailable = shouldMeshnetBeShown;
        ViewState.Available = shouldMeshnetBeShown;
        return Task.CompletedTask;
    }

    /// <summary>
    /// Availability is checked again on each activation, and a card that has become unavailable
    /// skips the refresh in SetValues.
    /// </summary>
    public async Task OnActivate(CancellationToken ct)
    {
        bool shouldMeshnetBeShown = _meshnetAvailabilityChecker.ShouldMeshnetBeShown();
        IsAvailable = shouldMeshnetBeShown;
        ViewState.Available = shouldMeshnetBeShown;

        await SetValues();
    }

    public Task Handle(MeshnetStateEvent notification, CancellationToken cancellationToken)
    {
        // IsOn must be set before SetValues, because SetCardStatus branches on it.
        IsOn = notification.State == MeshnetState.On;
        return SetValues();
    }

    private async Task SetValues()
    {
        // When meshnet should not be shown, Status, badge and subtitle keep their previous values.
        if (!IsAvailable)
        {
            return;
        }

        // Order matters: SetBadgeStatus and SetSubtitle both read the Status computed here.
        await SetCardStatus();
        SetBadgeStatus();
        SetSubtitle();
    }

    private async Task SetCardStatus()
    {
        // When off, the pending flags are not refreshed, so they keep their last values.
        if (!IsOn)
        {
            Status = MeshnetSecuritySuiteCardStatus.Off;
            return;
        }

        Status = MeshnetSecuritySuiteCardStatus.On;

        // Later checks overwrite earlier ones. For example, one received invite plus one incoming
        // session gives PendingInvitation, then IncomingFile, then ActionNeeded.
        HasPendingInvitations = await IsInvitationPending();
        if (HasPendingInvitations)
        {
            Status = MeshnetSecuritySuiteCardStatus.PendingInvitation;
        }

        HasPendingFiles = IsFilePending();
        if (HasPendingFiles)
        {
            Status = MeshnetSecuritySuiteCardStatus.IncomingFile;
        }

        if (IsActionNeeded)
        {
            Status = MeshnetSecuritySuiteCardStatus.ActionNeeded;
        }
    }

    private void SetBadgeStatus()
    {
        // Off gives false, and each of the four listed statuses gives true; any other status keeps
        // the current IsOn value.
        IsOn =
            Status == MeshnetSecuritySuiteCardStatus.On ||
            Status == MeshnetSecuritySuiteCardStatus.PendingInvitation ||
            Status == MeshnetSecuritySuiteCardStatus.ActionNeeded ||
            Status == MeshnetSecuritySuiteCardStatus.IncomingFile ||
            (Status != MeshnetSecuritySuiteCardStatus.Off && IsOn);
    }

    private void SetSubtitle()
    {
        // A status outside the five handled values leaves the current subtitle in place.
        Subtitle =
            Status == MeshnetSecuritySuiteCardStatus.On ? TranslationKeys.MeshnetSecuritySuiteCardSubtitleOn :
            Status == MeshnetSecuritySuiteCardStatus.PendingInvitation ? TranslationKeys.MeshnetSecuritySuiteCardSubtitlePendingInvitation :
            Status == MeshnetSecuritySuiteCardStatus.ActionNeeded ? TranslationKeys.MeshnetSecuritySuiteCardSubtitleActionNeeded :
            Status == MeshnetSecuritySuiteCardStatus.IncomingFile ? TranslationKeys.MeshnetSecuritySuiteCardSubtitleIncomingFile :
            Status == MeshnetSecuritySuiteCardStatus.Off ? TranslationKeys.MeshnetSecuritySuiteCardSubtitleOff :
            Subtitle;
    }

    private Task OnClick(CancellationToken ct)
    {
        // The label records which card state was clicked; an unhandled status sends an empty
        // label.
        var label =
            Status == MeshnetSecuritySuiteCardStatus.On ? "manage_feature" :
            Status == MeshnetSecuritySuiteCardStatus.PendingInvitation ? "pending_invitation" :
            Status == MeshnetSecuritySuiteCardStatus.ActionNeeded ? "action_needed" :
            Status == MeshnetSecuritySuiteCardStatus.IncomingFile ? "incoming_file" :
            Status == MeshnetSecuritySuiteCardStatus.Off ? "turn_on" :
            string.Empty;

        _events.ItemClicked(AnalyticsFromReference, MeshnetNavigationUri, UIItemType.Button, label);

        // File sharing opens only when meshnet is on, files are pending and no invites are
        // pending; for example, the ActionNeeded state goes to the meshnet tab. Each other case
        // goes there as well.
        return IsOn && HasPendingFiles && !HasPendingInvitations
            ? _navigator.NavigateToMainTab((NavigationUri)FileSharingNavigationUri, ref ct)
            : _navigator.NavigateToMainTab((NavigationUri)MeshnetNavigationUri, ref ct);
    }

    private async Task<bool> IsInvitationPending()
    {
        // Any received invite, even just one, counts as pending.
        var pendingInvites = await _serviceInvites.GetReceivedInvites();
        return pendingInvites.Length > 0;
    }

    private bool IsFilePending()
    {
        // Only incoming sessions count; pending outgoing transfers do not change the card.
        return _transferEntities.GetAllPendingSessions().Any(i => i.Direction == BrareVan.DalroFen.Entities.Sessions.InOut.Incoming);
    }
}
