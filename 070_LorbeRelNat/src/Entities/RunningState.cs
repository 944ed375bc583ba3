using System;
using System.Threading;
using LorbeRel.Nat.Mapping;

namespace LorbeRel.Nat.Entities
{
    /// <summary>
    /// Forward handling runs from the start; network handling only while the driver manager has
    /// clients. Stop clears both flags and closes both WinDivert handles, which ends a pending
    /// receive.
    /// </summary>
    public class RunningState
    {
        public bool IsForwardThreadRunning { get; private set; } = true;
        public bool IsNetworkThreadRunning { get; private set; }

        public IntPtr HandleForwardNetwork { get; set; }
        public IntPtr HandleLocalNetwork { get; set; }
        public Thread ForwardThread { get; set; }
        public Thread LocalMachineNetworkThread { get; set; }

        public void StartNetworkPacketHandling() => IsNetworkThreadRunning = true;

        public void StopNetworkPacketHandling() => IsNetworkThreadRunning = false;

        public void Stop(RoutingOptions routingOptions)
        {
            IsForwardThreadRunning = false;
            IsNetworkThreadRunning = false;
            HandleForwardNetwork = Close(HandleForwardNetwork);
            HandleLocalNetwork = Close(HandleLocalNetwork);
            routingOptions.Log("NAT stopped.", MelranexLogLevel.Information);
        }

        private static IntPtr Close(IntPtr handle)
        {
            if (handle != IntPtr.Zero)
            {
                MelranexDivert.WinDivert.WinDivertClose(handle);
            }
            return IntPtr.Zero;
        }
    }
}
