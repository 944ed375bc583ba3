/*
 * Keeps a flat list of connection targets in step with a meshnet device list. It first copies in
 * every device that is not empty, then follows the source's change notifications. Add events
 * append the new non-empty devices. Remove events drop entries whose identifier matches a removed
 * device. Reset merges the whole filtered source in, keyed by device identifier. Any other action
 * throws.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using Melranex.UI.Controls.Collections;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public class ServerListMeshnetDeviceCollection : ObservableRangeCollection<IConnectionTarget>
{
    protected MeshnetDeviceModelList Source { get; }

    public ServerListMeshnetDeviceCollection(MeshnetDeviceModelList source)
    {
        Source = source;
        AddRange(Source.Where(x => !x.IsEmpty).ToArray());
        // The handler is attached through the weak event manager, so the source list does not keep
        // this collection alive.
        CollectionChangedEventManager.AddHandler(Source, OnMeshnetDevicesChanged);
    }

    private void OnMeshnetDevicesChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AddRange(e.NewItems?.OfType<MeshnetDeviceModel>().Where(x => !x.IsEmpty) ?? Array.Empty<MeshnetDeviceModel>());
                break;

            case NotifyCollectionChangedAction.Remove:
                // Matches by Identifier rather than by reference, so an entry is removed even when
                // the removed device is a different object with the same identifier.
                RemoveRange(this.Where(d => d is MeshnetDeviceModel meshnetDevice && e.OldItems!.OfType<MeshnetDeviceModel>().Any(dd => dd.Identifier == meshnetDevice.Identifier)).ToArray());
                break;

            case NotifyCollectionChangedAction.Reset:
                // Both sides are keyed by Device.Identifier. The third setting wraps a source
                // device as a one-element target array, and the two-argument callback does
                // nothing.
                this.MergeFrom(Source.Where(x => !x.IsEmpty).ToArray(), new MergeExtensions.MergeSettings<IConnectionTarget, MeshnetDeviceModel, string>(
                    item => ((MeshnetDeviceModel)item).Device.Identifier,
                    item => item.Device.Identifier,
                    x => new IConnectionTarget[] { x },
                    (_, _) => { }, null));
                break;

            default:
                // Replace and Move notifications reach this branch.
                throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
        }
    }
}
