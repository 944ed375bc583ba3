/*
 * Turns the IPv6 (ms_tcpip6) binding of network adapters off and on. On Windows 8.1 or later with
 * PowerShell 4 or later it uses NetAdapter cmdlets and remembers which adapters it disabled, so
 * enabling restores only those. Otherwise it falls back to the INetCfg COM API, composing lock,
 * initialize, toggle and apply steps as nested delegates. Errors other than NetworkException are
 * wrapped in NetworkException with the original as inner exception.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Language;
using System.Runtime.InteropServices;
using Liberation.Network.COM;

namespace Liberation.Network
{
    public class NetworkInterfaces
    {
        /// <summary>
        /// Names of adapters that the PowerShell path disabled, so EnableIPV6 restores only those;
        /// the INetCfg path does not use this list.
        /// </summary>
        private Collection<string> _ipv6DisabledInterfaces = new Collection<string>();

        private bool IsWindows10OrHigher
        {
            get { return Environment.OSVersion.Version.Major >= 10; }
        }

        private bool IsWindows81
        {
            get { return Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 3; }
        }

        private bool IsWindows81OrHigher
        {
            get { return IsWindows10OrHigher || IsWindows81; }
        }

        /// <summary>
        /// Starts a run: no adapter's IPv6 binding has been turned off by this instance yet.
        /// </summary>
        public void Initialize()
        {
            _ipv6DisabledInterfaces = new Collection<string>();
        }

        public void EnableIPV6()
        {
            ToggleIpV6(true);
        }

        public void DisableIPV6()
        {
            ToggleIpV6(false);
        }

        /// <summary>
        /// Cycles the adapter's IPv6 binding off then on, or on then off, so it ends in its
        /// starting state with the binding reapplied; does nothing below Windows 8.1 or PowerShell
        /// 4.
        /// </summary>
        public void RefreshIpV6State(string interfaceDescription)
        {
            try
            {
                if (!IsWindows81OrHigher || !IsPowerShellVersion4OrHigher()) return;

                // The trailing wildcard matches the description as a prefix and only the first
                // matching adapter's name is used; with no match the indexer throws, which
                // surfaces as NetworkException.
                var interfaceName = GetNetworkInterfaceNameFromDescription(interfaceDescription);
                var ipv6Enabled = NetworkInterfaceIpV6Enabled(interfaceName);

                var networkInterface = new Collection<string> {interfaceName};
                if (ipv6Enabled)
                {
                    DisableIpv6OnInterfacesUsingPowershell(networkInterface);
                    EnableIpv6OnInterfacesUsingPowerShell(networkInterface);
                }
                else
                {
                    EnableIpv6OnInterfacesUsingPowerShell(networkInterface);
                    DisableIpv6OnInterfacesUsingPowershell(networkInterface);
                }
            }
            catch (NetworkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new NetworkException("Failed to toggle IPV6", ex);
            }
        }

        private static string GetNetworkInterfaceNameFromDescription(string interfaceDescription)
        {
            using (var powerShell = PowerShell.Create())
            {
                return powerShell.AddScript($"(Get-NetAdapter -InterfaceDescription '{CodeGeneration.EscapeSingleQuotedStringContent(interfaceDescription)}*').Name")
                    .Invoke<string>()[0];
            }
        }

        private static bool NetworkInterfaceIpV6Enabled(string interfaceName)
        {
            using (var powerShell = PowerShell.Create())
            {
                // Output that does not parse as a boolean leaves ipv6Enabled false.
                bool.TryParse(
                    powerShell
                        .AddScript($"(Get-NetAdapterBinding -Name '{CodeGeneration.EscapeSingleQuotedStringContent(interfaceName)}' -ComponentID ms_tcpip6).Enabled")
                        .Invoke<string>()[0], out var ipv6Enabled);
                return ipv6Enabled;
            }
        }

        /// <summary>
        /// Prefers the NetAdapter cmdlets; without Windows 8.1 and PowerShell 4 it uses INetCfg,
        /// which switches every ms_tcpip6 binding path rather than a remembered list.
        /// </summary>
        private void ToggleIpV6(bool enable)
        {
            try
            {
                if (IsWindows81OrHigher && IsPowerShellVersion4OrHigher())
                {
                    if (enable)
                    {
                        EnableIpv6OnInterfacesUsingPowerShell(_ipv6DisabledInterfaces);
                        // Cleared after re-enabling so that a repeated EnableIPV6 has nothing left
                        // to enable.
                        _ipv6DisabledInterfaces.Clear();
                    }
                    else
                    {
                        // The currently enabled adapters are recorded before disabling so that the
                        // later enable undoes exactly this change.
                        _ipv6DisabledInterfaces = GetIPV6EnabledInterfaces();
                        DisableIpv6OnInterfacesUsingPowershell(_ipv6DisabledInterfaces);
                    }

                    return;
                }

                // Read this inside out: the outermost wrapper takes the write lock, then
                // Initialize runs, the bindings are toggled, Apply commits them, Uninitialize
                // runs, and the lock is released last.
                LockNetCfg(InitializeNetCfg(ApplyNetCfgChanges(EnableIPV6Components(enable))))(CreateNetCfg());
            }
            catch (NetworkException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new NetworkException("Failed to toggle IPV6", ex);
            }
        }

        /// <summary>
        /// A query error, missing output or any exception counts as below version 4.
        /// </summary>
        private bool IsPowerShellVersion4OrHigher()
        {
            try
            {
                using (var powerShell = PowerShell.Create())
                {
                    powerShell.AddScript("(Get-Host | Select-Object Version).Version");
                    var version = (powerShell.Invoke()?.FirstOrDefault())?.ToString();
                    if (powerShell.HadErrors) return false;
                    // With no output the version falls back to 0.0, so the check fails.
                    var psVersion = new Version(version ?? "0.0");
                    return psVersion.Major >= 4;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the innermost INetCfg step: for each protocol component whose ID is ms_tcpip6,
        /// every binding path is passed to Enable with the requested state.
        /// </summary>
        private Action<INetCfg> EnableIPV6Components(bool enable)
        {
            return cfg => ListNetworkProtocolsComponents(cfg).Where(IsTCPIp6Component)
                .SelectMany(ListBindingPaths).Apply(c => c.Enable(enable));
        }

        private Collection<string> GetIPV6EnabledInterfaces()
        {
            using (var powerShell = PowerShell.Create())
            {
                powerShell.AddScript("(Get-NetAdapterBinding -Name '*' -ComponentID ms_tcpip6 | Where-Object Enabled).Name");
                return powerShell.Invoke<string>();
            }
        }

        private void DisableIpv6OnInterfacesUsingPowershell(Collection<string> interfaces)
        {
            using (var powerShell = PowerShell.Create())
            {
                // Names are escaped for single-quoted literals and joined as 'a', 'b' so one
                // command covers all adapters.
                powerShell.AddScript($"Disable-NetAdapterBinding -Name '{string.Join("', '", interfaces.Select(CodeGeneration.EscapeSingleQuotedStringContent))}' -ComponentID ms_tcpip6");
                powerShell.Invoke();
            }
        }

        private void EnableIpv6OnInterfacesUsingPowerShell(Collection<string> interfaces)
        {
            // When there is nothing to enable, for example after DisableIPV6 found no enabled
            // adapters, no PowerShell instance is started.
            if (interfaces == null || !interfaces.Any()) return;

            using (var powerShell = PowerShell.Create())
            {
                powerShell.AddScript(
                    $"Enable-NetAdapterBinding -Name '{string.Join("', '", interfaces.Select(CodeGeneration.EscapeSingleQuotedStringContent))}' -ComponentID ms_tcpip6");
                powerShell.Invoke();
            }
        }

        private static bool IsTCPIp6Component(INetCfgComponent netCfgComponent)
        {
            // A failing GetId result or a null ID pointer means the component is not treated as
            // ms_tcpip6.
            if (netCfgComponent.GetId(out nint componentId) != 0 || componentId == IntPtr.Zero) return false;

            return Marshal.PtrToStringUni(componentId) == "ms_tcpip6";
        }

        private static INetCfg CreateNetCfg()
        {
            var netCfgClass = new Guid("5B035261-40F9-11D1-AAEC-00805FC1270E");
            // Passing true makes an unregistered CLSID throw instead of returning null.
            var netCfgGuid = Type.GetTypeFromCLSID(netCfgClass, true);
            return (INetCfg) Activator.CreateInstance(netCfgGuid);
        }

        private System.Collections.Generic.IEnumerable<INetCfgComponent> ListNetworkProtocolsComponents(INetCfg netCfg)
        {
            var netTrans = new Guid("{4D36E975-E325-11CE-BFC1-08002BE10318}");
            INetCfgComponent netConfigurationComponent;
            IEnumNetCfgComponent netConfigurationComponents;
            netCfg.EnumComponents(ref netTrans, out netConfigurationComponents).Ok();

            // Components are yielded lazily, one per Next call, and a null component ends the
            // sequence.
            while (true)
            {
                netConfigurationComponents.Next(1, out netConfigurationComponent, out _);
                if (netConfigurationComponent == null) break;
                yield return netConfigurationComponent;
            }
        }

        private System.Collections.Generic.IEnumerable<INetCfgBindingPath>
            ListBindingPaths(INetCfgComponent component)
        {
            // The cast queries the COM object for its bindings interface so its binding paths can
            // be enumerated.
            INetCfgComponentBindings bindings = (INetCfgComponentBindings) component;
            IEnumNetCfgBindingPath bindingPaths;
            bindings.EnumBindingPaths(0x02, out bindingPaths).Ok();
            int fetched = 0;

            while (true)
            {
                INetCfgBindingPath bindingPath;
                bindingPaths.Next(1, out bindingPath, out fetched).Ok("Failed to iterate net cfg binding paths");
                if (bindingPath == null) break;
                yield return bindingPath;
            }
        }

        private static Action<INetCfg> ApplyNetCfgChanges(Action<INetCfg> action)
        {
            return cfg =>
            {
                action(cfg);
                cfg.Apply().Ok();
            };
        }

        /// <summary>
        /// Uninitialize runs in finally, so it also runs when Initialize or the wrapped action
        /// throws.
        /// </summary>
        private static Action<INetCfg> InitializeNetCfg(Action<INetCfg> action)
        {
            return cfg =>
            {
                try
                {
                    cfg.Initialize(IntPtr.Zero).Ok("Failed to initialize INetCfg");
                    action(cfg);
                }
                finally
                {
                    cfg.Uninitialize().Ok("Failed to unintialize INetCfg");
                }
            };
        }

        /// <summary>
        /// Waits up to 5000 ms for the write lock, naming the owner as shown; the lock is released
        /// and the owner buffer freed in finally.
        /// </summary>
        private static Action<INetCfg> LockNetCfg(Action<INetCfg> action)
        {
            return cfg =>
            {
                var netCfgLock = (INetCfgLock) cfg;
                var ownerName = Marshal.StringToCoTaskMemUni("IPV6-disable");
                try
                {
                    netCfgLock.AcquireWriteLock(5000, "IPV6-disable", out ownerName)
                        .Ok("Failed to acquire write lock for INetCfg");
                    action(cfg);
                }
                finally
                {
                    netCfgLock.ReleaseWriteLock().Ok("Failed to release write lock for INetCfg");
                    Marshal.FreeCoTaskMem(ownerName);
                }
            };
        }
    }
}
