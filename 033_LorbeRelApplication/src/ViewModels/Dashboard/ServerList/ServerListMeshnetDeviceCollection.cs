/*
 * Keeps a list of connection targets in step with a meshnet device model list by wrapping each
 * non-empty model in a MeshnetDevice. The constructor copies the current models and then listens
 * for Add, Remove and Reset changes on the source, applying each one here. Any other change action
 * throws.
 */
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Dashboard.ServerList.Models;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using Melranex.UI.Controls.Collections;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public class ServerListMeshnetDeviceCollection : ObservableRangeCollection<IConnectionTarget>
{
    protected MeshnetDeviceModelList Source { get; }

    public ServerListMeshnetDeviceCollection(MeshnetDeviceModelList source)
    {
        Source = source;
        // Empty models are filtered out here and in every handler branch.
        AddRange(Source.Where(x => !x.IsEmpty).Select(x => new MeshnetDevice(x)));
        // The weak event manager stops the source from keeping this collection alive.
        CollectionChangedEventManager.AddHandler(Source, OnMeshnetDevicesChanged);
    }

    private void OnMeshnetDevicesChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                AddRange(e.NewItems!.OfType<MeshnetDeviceModel>()
                    .Where(x => !x.IsEmpty)
                    .Select(x => new MeshnetDevice(x)));
                break;
            case NotifyCollectionChangedAction.Remove:
                // A target is dropped when its wrapped device's Identifier matches any removed
                // model. ToArray takes the matches before the collection is changed.
                RemoveRange(this.Where(d => d is MeshnetDevice meshnetDevice
                        && e.OldItems!.OfType<MeshnetDeviceModel>().Any(dd => dd.Identifier == meshnetDevice.OriginalDevice.Identifier))
                    .ToArray());
                break;
            case NotifyCollectionChangedAction.Reset:
                // Reset matches existing targets to source models by device identifier. Unmatched
                // models become new wrappers. The update callback is empty, so matched wrappers
                // stay untouched.
                MergeExtensions.MergeFrom(
                    this,
                    Source.Where(x => !x.IsEmpty).ToArray(),
                    new MergeExtensions.MergeSettings<IConnectionTarget, MeshnetDeviceModel, string>(
                        item => ((MeshnetDevice)item).OriginalDevice.Device.Identifier,
                        item => item.Device.Identifier,
                        x => new IConnectionTarget[] { new MeshnetDevice(x) },
                        (v, item) => { })); 
                break;
            default:
                // Move and Replace actions reach this branch.
                throw new System.NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
        }
    }
}
