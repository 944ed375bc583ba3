/*
 * Keeps a filtered mirror of a device list that holds only devices whose IsEmpty is false. The
 * constructor copies the current non-empty devices and then subscribes to the source's change
 * events. Adds and removes are applied item by item, while a reset re-merges the whole filtered
 * source. Any other change action throws.
 */
using LorbeRel.Application.ViewModels.FileSharing.Extensions;
using LorbeRel.Application.ViewModels.Meshnet.Lists;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using System;
using System.Collections.Specialized;
using System.Linq;

namespace LorbeRel.Application.ViewModels.FileSharing.Collections
{
    public class FileSharingDeviceCollection : EnhancedObservableCollection<MeshnetDeviceModel>
    {
        protected MeshnetDeviceModelList Source { get; }

        public FileSharingDeviceCollection(MeshnetDeviceModelList source)
        {
            Source = source;
            AddRange(source.Where(x => !x.IsEmpty).ToArray());

            source.CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Added devices go through the same IsEmpty filter as the initial copy.
                    AddRange(e.NewItems.OfType<MeshnetDeviceModel>().Where(x => !x.IsEmpty));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removed items are not filtered, so devices that were never copied in are
                    // passed to RemoveRange as well.
                    RemoveRange(e.OldItems.OfType<MeshnetDeviceModel>());
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A reset carries no item lists, so the filtered source is re-read in full.
                    // The merge settings key both sides by Device.Identifier, wrap each item in a
                    // one-element array and supply a callback that does nothing.
                    this.MergeFrom(
                        Source
                            .Where(x => !x.IsEmpty)
                            .ToArray(),
                        new MergeExtensions.MergeSettings<MeshnetDeviceModel, MeshnetDeviceModel, string>(
                            item => item.Device.Identifier,
                            item => item.Device.Identifier,
                            x => new[] { x },
                            (_, _) => { }));
                    break;

                default:
                    // Replace and Move end here with NotSupportedException.
                    throw new NotSupportedException($"Synchronization of \"{e.Action}\" action isn't supported");
            }
        }
    }
}
