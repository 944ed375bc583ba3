/*
 * Hosts the two file-sharing tabs, one active at a time, and turns tab selection into events. It
 * subscribes to its own PropertyChanged, so each real change of SelectedIndex, from binding or
 * code, publishes a click event for the tab at that index.
 */
using System.ComponentModel;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Lists.FileSharing;
using LorbeRel.Core.Interfaces;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Meshnet.FileSharing;

public class MeshnetFileSharingTabContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly IEventFacade _eventFacade;

    public MeshnetFileSharingTabContainerViewModel(MeshnetMyFileSharingListViewModel myFileSharingListViewModel,
        MeshnetExternalFileSharingListViewModel externalFileSharingListViewModel,
        IEventFacade eventFacade)
    {
        // Order matters: index 0 is the own-devices list and index 1 the external list, matching
        // the switch in RaiseMeshnetTabEvents.
        Items.AddRange([
            myFileSharingListViewModel,
            externalFileSharingListViewModel,
        ]);
        _eventFacade = eventFacade;
        PropertyChanged += OnPropertyChanged;
    }

    private int _selectedIndex;

    public int SelectedIndex
    {
        get => _selectedIndex;
        set
        {
            if (_selectedIndex == value)
            {
                return;
            }

            _selectedIndex = value;
            // This notification is what triggers the event, so setting the same index again
            // publishes nothing.
            NotifyOfPropertyChange(nameof(SelectedIndex));
        }
    }

    private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SelectedIndex))
        {
            RaiseMeshnetTabEvents(SelectedIndex);
        }
    }

    private void RaiseMeshnetTabEvents(int value)
    {
        switch (value)
        {
            // Any index other than 0 or 1 publishes nothing.
            case 0:
                _eventFacade.Publish(new FileSharingYourDevicesTabClicked()).SafeIgnore();
                break;
            case 1:
                _eventFacade.Publish(new FileSharingExternalDevicesTabClicked()).SafeIgnore();
                break;
        }
    }
}
