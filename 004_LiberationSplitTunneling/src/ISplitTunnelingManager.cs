/*
 * Declares the operations a split-tunnelling manager offers: initialise and deinitialise, report a
 * version, enable with settings or disable, and restart or stop the driver.
 */
using Liberation.SplitTunneling.Models;

namespace Liberation.SplitTunneling
{
    public interface ISplitTunnelingManager
    {
        void Initialize();
        string GetVersion();
        void EnableSplitTunneling(SplitTunnelingSettings splitTunnelingSettings);
        void DisableSplitTunneling();
        void RestartSplitTunnelingDriver();
        void StopSplitTunnelingDriver();
        void Deinitialize();
    }
}
