/*
 * Defines an observable group of connection targets that also holds an IMeshnetContext, and a key
 * record whose IsEnabled flag raises PropertyChanged when it changes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("MeshnetDeviceGroup")]
    public class MeshnetDeviceGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public MeshnetDeviceGroup(MeshnetDeviceGroupKey key, IMeshnetContext context)
            : base(key)
        {
            Context = context;
        }

        /// <summary>
        /// Only the constructor sets this property, so the group keeps the same context for its
        /// whole lifetime.
        /// </summary>
        public IMeshnetContext Context { get; }
    }

    public record MeshnetDeviceGroupKey : CommonSideGroup, INotifyPropertyChanged
    {
        /// <summary>
        /// As a record instance field, isEnabled is part of the synthesized Equals and GetHashCode,
        /// so changing it alters key equality.
        /// </summary>
        private bool isEnabled;

        public MeshnetDeviceGroupKey()
        {
        }

        /// <summary>
        /// Being user-declared, this copy constructor copies only base state, so a with-expression
        /// copy has IsEnabled false and no PropertyChanged subscribers.
        /// </summary>
        protected MeshnetDeviceGroupKey(MeshnetDeviceGroupKey original)
            : base(original)
        {
        }

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool IsEnabled
        {
            get => isEnabled;

            set
            {
                // The early return on an equal value means listeners hear only real transitions of
                // the flag.
                if (isEnabled == value)
                {
                    return;
                }

                isEnabled = value;
                RaisePropertyChanged(nameof(IsEnabled));
            }
        }

        protected void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
