/*
 * Holds the three meshnet list screens as tabs: own devices, external devices and invitations.
 * Their indices 0, 1 and 2 come from the order they are added in the constructor. Each
 * SelectedIndex assignment publishes a tab-specific event, and index 2 also reloads invitations.
 * Activation selects the own-devices tab and loads invitations.
 */
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Application.Core.ViewModels.Meshnet.Lists;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Notifications.Meshnet.ManagingDevices;
using LorbeRel.Shared;
using System.Threading;
using System.Threading.Tasks;
using MeshnetMyDevicesListViewModel = LorbeRel.Application.ViewModels.Meshnet.Lists.MeshnetMyDevicesListViewModel;

namespace LorbeRel.Application.Core.ViewModels.Meshnet;

public class MeshnetTabContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly IEventFacade _eventFacade;
    private readonly MeshnetMyDevicesListViewModel _meshnetMyDevicesListViewModel;
    private readonly MeshnetInvitationsListViewModel _meshnetInvitationsListViewModel;
    private readonly IAppSettingsManager _appSettingsManager;

    private int _selectedIndex;

    public MeshnetTabContainerViewModel(
        IEventFacade eventFacade,
        MeshnetMyDevicesListViewModel meshnetMyDevicesListViewModel,        
        MeshnetExternalDevicesListViewModel meshnetExternalDevicesListViewModel,
        MeshnetInvitationsListViewModel meshnetInvitationsListViewModel)
    {
        // This order fixes the indices that RaiseMeshnetTabEvents and
        // LoadInvitesIfOpeningInviteTab switch on, so reordering here changes which event each tab
        // raises.
        Items.AddRange(new Screen[] { meshnetMyDevicesListViewModel, meshnetExternalDevicesListViewModel, meshnetInvitationsListViewModel });

        _eventFacade = eventFacade;
        _meshnetMyDevicesListViewModel = meshnetMyDevicesListViewModel;
        _meshnetInvitationsListViewModel = meshnetInvitationsListViewModel;
    }


    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        {
            // Goes through the SelectedIndex setter, so every activation also publishes the
            // own-devices event; IndexOf returns 0 given the constructor order.
            SetDefaultTabSelectedIndex();
            await base.OnActivateAsync(cancellationToken);

            // Invitations load on every activation, so their data is present before the user opens
            // that tab.
            await _meshnetInvitationsListViewModel.LoadInviteModels();
        }
    }


    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            Set(ref _selectedIndex, value);
            // These side effects run on every assignment, including one that repeats the current
            // index.
            RaiseMeshnetTabEvents(value);
            LoadInvitesIfOpeningInviteTab(value);
        }
    }

    public async Task InviteDevice()
    {
        await _eventFacade.PublishOnUIThreadAsync(new ShowMeshnetInviteModalMessage());
    }


    private void RaiseMeshnetTabEvents(int index)
    {
        // Indices outside 0 to 2 publish nothing.
        switch (index)
        {
            case 0:
                _eventFacade.Publish(new MeshnetShowYourDevicesClicked()).SafeIgnore();
                break;

            case 1:
                _eventFacade.Publish(new MeshnetShowExternalDevicesClicked()).SafeIgnore();
                break;

            case 2:
                _eventFacade.Publish(new MeshnetInvitationsTabClicked()).SafeIgnore();
                break;
        }
    }

    private async Task LoadInvitesIfOpeningInviteTab(int selectedIndex)
    {
        // Only index 2, the invitations tab, triggers a reload.
        if (selectedIndex == 2)
        {
            await _meshnetInvitationsListViewModel.LoadInviteModels();
        }
    }

    private void SetDefaultTabSelectedIndex()
    {
        SelectedIndex = Items.IndexOf(_meshnetMyDevicesListViewModel);
    }
}
