/*
 * Shared base for the device permission screens. It holds the device model being shown and an
 * availability flag, and each setter raises a property-change notification.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.ViewModels.Meshnet.MeshnetDeviceDetailsPermissions
{
    public abstract class MeshnetDevicePermissionsViewModelBase : Screen
    {
        /// <summary>
        /// Starts from MeshnetDeviceModel.Empty() rather than null, because the subclasses'
        /// can-execute lambdas read Device members.
        /// </summary>
        private MeshnetDeviceModel _device = MeshnetDeviceModel.Empty();

        /// <summary>
        /// Defaults to true. The setter notifies only when the value actually changes.
        /// </summary>
        private bool _isAvailable = true;

        public MeshnetDeviceModel Device
        {
            get => _device;
            set => Set(ref _device, value);
        }

        public bool IsAvailable
        {
            get => _isAvailable;
            set
            {
                if (_isAvailable == value)
                {
                    return;
                }

                _isAvailable = value;
                NotifyOfPropertyChange();
            }
        }
    }
}
