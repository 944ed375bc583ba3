/*
 * Tracks whether the machine has at least one usable wired connection and raises an event each
 * time that answer changes. The constructor subscribes to address-change notifications and runs
 * one check at once. It unsubscribes when application shutdown starts. Each check lists the
 * network interfaces and keeps those that are up and have an Ethernet-family type. It then asks
 * WMI whether each one is a physical adapter that is not a root-enumerated device. The first
 * interface that passes decides the result.
 */
using System;
using System.Management;
using System.Net.NetworkInformation;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Ethernet;

namespace LorbeRel.Infrastructure.Ethernet
{
    public class EthernetScanner : IEthernetScanner
    {
        private readonly IApplicationEvents _applicationEvents;
        private readonly ICrashReporting _crashReporting;

        /// <summary>
        /// Raised only on a change from disconnected to connected, not on every address change
        /// while still connected.
        /// </summary>
        public event EventHandler EthernetConnected;

        public event EventHandler EthernetDisconnected;

        public bool IsEthernetConnected { get; set; }

        public EthernetScanner(IApplicationEvents applicationEvents, ICrashReporting crashReporting)
        {
            _applicationEvents = applicationEvents;
            _crashReporting = crashReporting;
            _applicationEvents.ShutdownStarted += ApplicationEventsOnShutdownStarted;

            NetworkChange.NetworkAddressChanged += OnNetworkAddressChanged;
            // Sets the starting state. No handler can be attached while the constructor runs, so
            // handlers see only later changes.
            OnNetworkAddressChanged(null, EventArgs.Empty);
        }

        private void ApplicationEventsOnShutdownStarted(object sender, EventArgs e)
        {
            NetworkChange.NetworkAddressChanged -= OnNetworkAddressChanged;
        }

        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            NetworkInterface[] networkInterfaces = Array.Empty<NetworkInterface>();
            try
            {
                networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
            }
            catch (Exception ex)
            {
                // If enumeration fails, the previous state is kept and no event is raised.
                _crashReporting.SendException(ex, true, true);
                return;
            }

            foreach (var networkInterface in networkInterfaces)
            {
                // The cheap status and type checks run after the WMI query, so every interface
                // costs one query until one passes.
                if (IsPhysicalAdapter(networkInterface) &&
                    networkInterface.OperationalStatus == OperationalStatus.Up &&
                    IsNetworkInterfaceEthernet(networkInterface.NetworkInterfaceType))
                {
                    if (!IsEthernetConnected)
                    {
                        IsEthernetConnected = true;
                        EthernetConnected?.Invoke(sender, e);
                    }

                    // One qualifying adapter is enough. Returning here also skips the disconnect
                    // branch below.
                    return;
                }
            }

            // Reached when no interface qualified, or the list was empty.
            if (IsEthernetConnected)
            {
                IsEthernetConnected = false;
                EthernetDisconnected?.Invoke(sender, e);
            }
        }

        private bool IsPhysicalAdapter(NetworkInterface networkInterface)
        {
            bool physicalAdapter = false;

            try
            {
                using (var searcher = new ManagementObjectSearcher("root\\CIMV2",
                    GetNetworkAdapterInfoQuery(networkInterface.Id)))
                    foreach (var queryObj in searcher.Get())
                    {
                        // Only the first matching row is read. A missing value converts to false,
                        // and no row leaves the result false.
                        physicalAdapter = Convert.ToBoolean(queryObj.Properties["PhysicalAdapter"].Value);
                        break;
                    }
            }
            catch (Exception e)
            {
                // A failed query counts as not physical, so that interface is skipped instead of
                // ending the scan.
                _crashReporting.SendException(e, true, true);
            }

            return physicalAdapter;
        }

        private static string GetNetworkAdapterInfoQuery(string id)
        {
            // Escapes backslashes and single quotes so the interface Id stays inside the WQL
            // string literal. A null Id becomes an empty GUID match.
            string escapedId = id?.Replace("\\", "\\\\").Replace("'", "\\'");
            // After C# unescaping, WQL sees 'ROOT\\%', which matches device IDs starting with
            // ROOT\, so root-enumerated devices are excluded.
            return $"SELECT * FROM  Win32_NetworkAdapter WHERE GUID='{escapedId}' AND NOT PNPDeviceID LIKE 'ROOT\\\\%'";
        }

        private static bool IsNetworkInterfaceEthernet(NetworkInterfaceType type)
        {
            switch (type)
            {
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.GigabitEthernet:
                    return true;
                default:
                    return false;
            }
        }
    }
}
