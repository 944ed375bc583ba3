/*
 * Mirrors the source device list without its empty placeholder models. It follows the source's
 * CollectionChanged events: adds and removes are applied directly, and a reset is merged by
 * Device.Identifier.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class FileSharingDeviceCollection : EnhancedObservableCollection<MeshnetDeviceModel>
{
    protected MeshnetDeviceModelList Source { get; }

    public FileSharingDeviceCollection(MeshnetDeviceModelList source)
    {
        Source = source;
        AddRange(source.Where(x => !x.IsEmpty).ToArray());
        source.CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                // Placeholders are filtered here as in the constructor, and a null item list adds
                // nothing.
                AddRange(e.NewItems?.OfType<MeshnetDeviceModel>()
                    .Where(x => !x.IsEmpty) ?? []);
                break;
            case NotifyCollectionChangedAction.Remove:
                RemoveRange(e.OldItems?.OfType<MeshnetDeviceModel>() ?? []);
                break;
            case NotifyCollectionChangedAction.Reset:
                // Rebuilds from the whole filtered source, matching existing and source items by
                // Device.Identifier.
                this.MergeFrom(
                        Source.Where(x => !x.IsEmpty).ToArray(),
                        new MergeExtensions.MergeSettings<MeshnetDeviceModel, MeshnetDeviceModel, string>(
                            item => item.Device.Identifier,
                            item => item.Device.Identifier,
                            x => [x],
                            (_, _) => { }));
                break;

            default:
                // Replace and Move changes from the source are not mirrored and throw here.
                throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
        }
    }
}
