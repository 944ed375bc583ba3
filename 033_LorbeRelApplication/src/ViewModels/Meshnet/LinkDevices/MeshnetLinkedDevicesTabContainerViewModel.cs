using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.ViewModels.Meshnet.Lists.LinkDevices;
using LorbeRel.Resources;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using static BrareVan.Infrastructure.Logging.Extensions.LoggerExtensions;

namespace LorbeRel.Application.ViewModels.Meshnet.LinkDevices;

/// <summary>
/// The container containing both the received invitations and sent invitations.
/// </summary>
public class MeshnetLinkedDevicesTabContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly MeshnetReceivedInvitationsListViewModel _receivedInvitations;
    private readonly MeshnetSentInvitationsListViewModel _sentInvitations;
    private readonly ILogger<MeshnetLinkedDevicesTabContainerViewModel> _logger;
    private int _selectedIndex;

    /// <summary>
    /// The tappings on the tabbar are index based and not by actual value.
    /// Index 0 is equal to receivedinvitations and index 1 is sentinvitations.
    /// </summary>
    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            // Assigning the current index again returns early, so no notification fires and no tab
            // click is logged twice.
            if (_selectedIndex == value)
            {
                return;
            }

            _selectedIndex = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MeshnetLinkedDevicesTabContainerViewModel" /> class.
    /// </summary>
    /// <param name="receivedInvitations">List of received invitations.</param>
    /// <param name="sentInvitations">List of sent invitations.</param>
    public MeshnetLinkedDevicesTabContainerViewModel(
        MeshnetReceivedInvitationsListViewModel receivedInvitations,
        MeshnetSentInvitationsListViewModel sentInvitations,
        ILogger<MeshnetLinkedDevicesTabContainerViewModel> logger)
    {
        _receivedInvitations = receivedInvitations;
        _sentInvitations = sentInvitations;
        _logger = logger;

        // The container listens to its own change notifications, so tab click logging runs only
        // after a real change to SelectedIndex and never on a repeated value.
        PropertyChanged += OnPropertyChanged;
    }

    /// <inheritdoc />
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The order here sets the tab indexes: received invitations become index 0 and sent
        // invitations index 1, matching SelectedIndex and the cases in RaiseMeshnetTabEvents. The
        // selected tab is the one shown.
        Items.AddRange([_receivedInvitations, _sentInvitations]);
        return ActivateItemAsync(Items[SelectedIndex], cancellationToken);
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only SelectedIndex changes lead to a log entry; every other property change is ignored.
        if (e.PropertyName == nameof(SelectedIndex))
        {
            RaiseMeshnetTabEvents(SelectedIndex);
        }
    }

    private void RaiseMeshnetTabEvents(int value)
    {
        // Any index other than 0 or 1 writes no log entry.
        switch (value)
        {
            case 0:
                _logger.LogUserJourneyEvent("LinkedDevicesReceivedInvitationsTabClicked");
                break;
            case 1:
                _logger.LogUserJourneyEvent("LinkedDevicesSentInvitationsTabClicked");
                break;
        }
    }
}
