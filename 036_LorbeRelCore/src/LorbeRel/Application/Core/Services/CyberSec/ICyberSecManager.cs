/*
 * Tries to turn CyberSec on or off and reports success. It exposes IsEnabled and raises events for
 * status updates and for a needed VPN reconnection carrying a bool.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.CyberSec
{ 
    public interface ICyberSecManager
    {
        event EventHandler<EventArgs<bool>> VpnReconnectionNeeded;
        event EventHandler CyberSecStatusUpdated;
        bool IsEnabled { get; }

        Task<bool> TryEnable();
        Task<bool> TryDisable();
    }
}
