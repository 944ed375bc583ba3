/*
 * Connecting-state view model for a Meshnet peer. It adds a device name and an OS type to the
 * inherited cancel and auto-connect behaviour. Each is set through a chainable method that returns
 * this same instance, so a caller can configure the view model in one expression.
 */
using System;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States.Connecting
{
    public class ConnectingToMeshnetViewModel : BaseConnectingViewModel
    {
        /// <summary>
        /// Not initialised, so DeviceName stays null until WithServer is called.
        /// </summary>
        private string _deviceName;
        private MeshnetOsType _osType;

        public ConnectingToMeshnetViewModel(
            ICommandFactory commandFactory,
            IEventFacade eventFacade,
            ICardLayoutStateController cardLayoutStateController,
            ILogger<BaseConnectingViewModel> logger,
            IAutoConnectSettingManager autoConnectSettingManager)
            : base(commandFactory, eventFacade, cardLayoutStateController, logger, autoConnectSettingManager)
        {
        }

        public string DeviceName
        {
            get => _deviceName;
            private set
            {
                // Ordinal comparison is case-sensitive: changing "Laptop" to "laptop" counts as a
                // change and notifies the view.
                if (string.Equals(_deviceName, value, StringComparison.Ordinal)) return;

                _deviceName = value;
                NotifyOfPropertyChange(nameof(DeviceName));
            }
        }

        public MeshnetOsType OsType
        {
            get => _osType;
            private set
            {
                if (_osType == value) return;

                _osType = value;
                NotifyOfPropertyChange(nameof(OsType));
            }
        }

        /// <summary>
        /// Stores the given name as DeviceName; there is no separate server property.
        /// </summary>
        public ConnectingToMeshnetViewModel WithServer(string serverName)
        {
            DeviceName = serverName;
            return this;
        }

        public ConnectingToMeshnetViewModel ToOperatingSystem(MeshnetOsType osType)
        {
            OsType = osType;
            return this;
        }
    }
}
