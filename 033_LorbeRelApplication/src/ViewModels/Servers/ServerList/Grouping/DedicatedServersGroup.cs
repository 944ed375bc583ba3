/*
 * Defines an observable group of connection targets whose key record also carries an IsEnabled
 * flag and raises PropertyChanged when that flag changes value.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using LorbeRel.Application.Collections;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Application.ViewModels.Servers.ServerList.Models;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Grouping
{
    [DataTemplate("DedicatedServersGroup")]
    public class DedicatedServersGroup : ObservableGroup<IConnectionTargetGroupKey, IConnectionTarget>
    {
        public DedicatedServersGroup(DedicatedServersGroupKey key)
            : base(key)
        {
        }
    }

    public record DedicatedServersGroupKey : CommonSideGroup, INotifyPropertyChanged
    {
        /// <summary>
        /// As an instance field of a record, isEnabled takes part in the synthesized equality and
        /// hash code, so toggling it changes how two keys compare.
        /// </summary>
        private bool isEnabled;

        public DedicatedServersGroupKey()
        {
        }

        /// <summary>
        /// Because this copy constructor is user-declared, it copies only base state: a
        /// with-expression copy starts with IsEnabled false and no PropertyChanged subscribers.
        /// </summary>
        protected DedicatedServersGroupKey(DedicatedServersGroupKey original)
            : base(original)
        { }

        public event PropertyChangedEventHandler? PropertyChanged;

        public bool IsEnabled
        {
            get => isEnabled;

            set
            {
                // Returning early on an unchanged value keeps listeners from receiving redundant
                // notifications.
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
