/*
 * Keeps an observable copy of a MeshnetDeviceModelList in step with the source list. The copy
 * starts with the source's Current item and is then updated from the source's change events. Added
 * items are copied only when they are not empty, removed items are removed, and a reset rebuilds
 * the contents as the non-empty source items followed by Current. Any other change action, such as
 * a replace or a move, throws.
 */
using System.Collections.Specialized;
using System.Linq;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists;

public class MeshnetDeviceCollection : EnhancedObservableCollection<MeshnetDeviceModel>
{
    protected MeshnetDeviceModelList Source { get; }

    public MeshnetDeviceCollection(MeshnetDeviceModelList source)
    {
        Source = source;

        // Current is added whether or not it is empty, both here and on reset.
        Add(source.Current);

        source.CollectionChanged += OnCollectionChanged;
    }

    private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                {
                    var newItems = e.NewItems?.OfType<MeshnetDeviceModel>().Where(x => !x.IsEmpty);

                    AddRange(newItems ?? []);
                    break;
                }
            case NotifyCollectionChangedAction.Remove:
                {
                    // Unlike additions, removals are not filtered by IsEmpty.
                    var oldItems = e.OldItems?.OfType<MeshnetDeviceModel>();

                    RemoveRange(oldItems ?? []);
                    break;
                }
            case NotifyCollectionChangedAction.Reset:
                {
                    var newItems = Source.Where(x => !x.IsEmpty)
#pragma warning disable NP0010
                        .Concat(new[]
                        {
                            Source.Current
                        })
#pragma warning restore
                        .ToArray();

                    // The array given to MergeFrom is the whole target contents, with Current
                    // always last.
                    this.MergeFrom(newItems);
                    break;
                }
            default:
                throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
        }
    }
}
