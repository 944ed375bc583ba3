/*
 * UI-facing VPN connection: it reads the state and connects by parameters, by intent or through
 * quick connect. It also disconnects, pauses for a duration, resumes, and aborts a pause. Snoozing
 * and IsActive are synchronous checks, and AbortPause can skip raising a state change.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Interfaces.UiStates
{
    public interface IUiVpnConnection
    {
        Task<UiConnectionState> State();
        Task Disconnect();
        Task Pause(TimeSpan duration, bool reconnectPause = false);
        void Resume();
        bool Snoozing();
        Task Connect(UiConnectParameters uiConnectParameters);
        Task ConnectByIntent(ConnectionType connectionType, ServerDescription currentServer, string triggeredByAnalyticsKey);
        Task QuickConnectAsync(string calledFrom);
        bool IsActive();
        void AbortPause(bool raiseStateChange = true);
    }
}
