/*
 * Contract for auto-connect prompts on untrusted Wi-Fi: two async dialogs that take an optional
 * ConnectionSource, and a synchronous pause action.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectOnUntrustedWifiMessageBoxes
{
    Task<bool> ShowDisableAutoConnectOnUntrustedMessage(ConnectionSource? formReference = null);
    Task<PauseAutoConnectAnswer> AskToPauseAutoConnect(ConnectionSource? formReference = null);
    void PauseAutoConnect();
}

public enum PauseAutoConnectAnswer
{
    NotShown = 0,
    Cancelled = 1,
    Paused = 2,

    // Members the application's callers use
    No,
    None,
    Yes
}
