/*
 * Controls a native packet-divert kernel driver: it finds, installs, version-checks, starts and
 * stops the driver's Windows service, and it holds the one driver handle that nearly every native
 * call needs. Most public operations call AcquireDriver first. On the first call, AcquireDriver
 * compares the bundled .sys file's version and path with the running driver and reinstalls when
 * they differ. It then makes sure the service is running and opens the handle, retrying up to
 * three times. Nonzero native return codes become NDivertException, and other exceptions are
 * wrapped into it as GeneralMessage. State shared across calls includes the handle, a heal-failure
 * counter that stops reinstall attempts after two failures, and the version-check flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Liberation.PacketDivert.Models;
using Microsoft.Win32;
using Melranex.Utils.Drivers;
using Vanara.PInvoke;

/*
 * This class is assumed to be only used inside Driver SupportWorker.
 * Driver SupportWorker is one thread, so it does not need to be thread safe.
 */

namespace Liberation.PacketDivert.Wrapper
{
    /// <summary>
    /// Holds at most one open driver handle at a time; any path that stops, restarts or reinstalls
    /// the service zeroes _driverHandle, so the next AcquireDriver opens a fresh handle against the
    /// new service instance.
    /// </summary>
    public class NDivertControl : INDivertControl
    {
        /// <summary>
        /// Used only by the heal steps TryInstallPacketDivertDriver and
        /// TryUninstallPacketDivertDriver.
        /// </summary>
        private readonly IDriverInstaller _driverInstaller;
        /// <summary>
        /// Path of the bundled .sys file from configuration; it is the source for the bundled
        /// version, the value compared with the registry ImagePath, and the install source; a null
        /// path turns healing off entirely.
        /// </summary>
        private readonly string _driverSysPath;

        /// <summary>
        /// Counts failed install or uninstall attempts; a successful install resets it to 0, and
        /// once it reaches 2 ShouldTryHealDriver becomes false.
        /// </summary>
        private int _driverHealFailureCount;
        /// <summary>
        /// Set in the finally block of EnsurePacketDivertDriverIsLatest, even when the check
        /// throws, so the version comparison runs at most once per instance.
        /// </summary>
        private bool _driverVersionsChecked;
        /// <summary>
        /// Re-entrancy guard: the version check itself reaches AcquireDriver again through
        /// AcquireVersionInfo, and this flag makes that nested pass skip the check.
        /// </summary>
        private bool _driverCheckInProgress;

        /// <summary>
        /// IntPtr.Zero means no handle is held; IsNDivertInitialized and ReleaseDriver rely on that
        /// sentinel.
        /// </summary>
        private IntPtr _driverHandle = IntPtr.Zero;

        /// <summary>
        /// Healing means uninstalling or reinstalling the service. It needs a .sys path to install
        /// from and fewer than two recorded failures; for example, after two failed installs in a
        /// row the count is 2 and healing stops.
        /// </summary>
        private bool ShouldTryHealDriver => _driverSysPath != null && !DriverHealFailureLimitReached;
        private bool DriverHealFailureLimitReached => _driverHealFailureCount >= 2;

        /// <summary>
        /// Only stores its dependencies; no driver or service work happens until the first
        /// operation is called.
        /// </summary>
        public NDivertControl(IPacketDivertManagerConfiguration configuration, IDriverInstaller driverInstaller)
        {
            _driverInstaller = driverInstaller;
            _driverSysPath = configuration.DriverSysPath;
        }

        /// <summary>
        /// NOTE: BLOCKING call!
        /// Should be executed only from NDivertSupportWorker.
        /// Returns an array of interface ids per adapter name. In theory we could have multiple interfaces with same names.
        /// </summary>
        /// <param name="adapterName"></param>
        /// <returns>Interface LUID per adapter name</returns>
        public long[] GetAdapterLuidArray(string adapterName)
        {
            // The native call allocates the LUID buffer and writes its address here; the finally
            // block frees it with FreeHGlobal, so the buffer is released on success and on error
            // alike.
            IntPtr interfaceLuidArray = IntPtr.Zero;
            int resultArrayLength = 0;
            try
            {
                // Returns before touching the driver, so a blank name gives an empty array even
                // when the service is absent.
                if (string.IsNullOrWhiteSpace(adapterName))
                {
                    return Array.Empty<long>();
                }

                // Needs no driver handle and does not call AcquireDriver; the driver fills in both
                // the buffer pointer and the element count.
                int result = NDivertControlWrapper.NDivertGetInterfaceLuidFromName(adapterName, ref interfaceLuidArray, ref resultArrayLength);
                ValidateDriverResponseCode(result);

                // The count comes from the driver, so two interfaces sharing the same name give
                // resultArrayLength 2 and two 64-bit LUIDs are copied out of native memory.
                var interfaceLuidManagedArray = new long[resultArrayLength];
                Marshal.Copy(interfaceLuidArray, interfaceLuidManagedArray, 0, resultArrayLength);
                return interfaceLuidManagedArray;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                // The filter lets an NDivertException from ValidateDriverResponseCode pass through
                // unchanged, while anything else, such as a marshalling error, is wrapped as
                // GeneralMessage.
                throw new NDivertException("Unhandled driver exception on AcquireDriver action", exception, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Also runs on the early return for a blank name, when the pointer is still
                // IntPtr.Zero.
                Marshal.FreeHGlobal(interfaceLuidArray);
            }
        }

        /// <summary>
        /// NOTE: BLOCKING call!
        ///
        /// Should be executed only from NDivertSupportWorker.
        ///
        /// Will check and ensure that NDivert driver service is running.
        /// Will connect to NDivert driver and acquire driver handle, essentially initializing functionality.
        /// </summary>
        public void AcquireDriver()
        {
            // Order matters: version healing may stop and reinstall the service, then the service
            // is started if needed, and only then is a handle opened.
            try
            {
                // First call only. The check calls AcquireVersionInfo, which re-enters this
                // method; that nested pass sees _driverCheckInProgress and skips the check, then
                // starts the service and opens a handle so the running version can be read.
                if (!_driverVersionsChecked)
                {
                    EnsurePacketDivertDriverIsLatest();
                }

                // Passing false leaves an already running service alone; only a stopped service
                // gets started.
                EnsurePacketDivertDriverRunning(false);

                // An existing handle is reused, so repeated operations open the driver only once
                // until something zeroes _driverHandle.
                if (IsNDivertInitialized())
                {
                    return;
                }

                // We have seen some cases where NDivert can't be acquired on first time.
                GetDriverHandleRetry(3);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                // Exceptions from version checking, service control and handle retries that are
                // already NDivertException keep their own type, such as
                // NDivertServiceNotInstalled.
                throw new NDivertException("Unhandled driver exception on AcquireDriver action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Does nothing when no handle is held, so it is safe to call repeatedly.
        /// </summary>
        public void ReleaseDriver()
        {
            try
            {
                if (_driverHandle == IntPtr.Zero)
                {
                    return;
                }

                // The native call receives the handle by ref and may update it.
                var resultCode = NDivertControlWrapper.NDivertReleaseDriver(ref _driverHandle);
                // Zeroed before the result code is checked, so even a failed release leaves the
                // class uninitialized and the next AcquireDriver opens a new handle instead of
                // reusing one that may be invalid.
                _driverHandle = IntPtr.Zero;

                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseDriver action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// These one-line operations take only the handle; ExecuteActionAndInitializeDriver
        /// acquires the driver, passes _driverHandle to the native entry point and turns a nonzero
        /// code into an exception.
        /// </summary>
        public void DriverStart() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertDriverStart);
        public void DriverStop() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertDriverStop);

        public void LoadConfiguration() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLoadConfiguration);
        public void SaveConfiguration() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertSaveConfiguration);

        public void GroupReset() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupReset);

        public void LocalNetworkBlockEnable() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLocalNetworkBlockEnable);
        public void LocalNetworkBlockDisable() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLocalNetworkBlockDisable);

        public void BeginTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupBeginTransaction);
        public void AbortTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupAbortTransaction);
        public void CommitTransaction() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertGroupCommitTransaction);

        public void DisableInternetKillSwitch() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertKillswitchDisable);

        /// <summary>
        /// Converts each whitelisted app path to a BSTR and passes three arrays to the driver, each
        /// with its element count as a native size.
        /// </summary>
        public void EnableInternetKillSwitch(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            IntPtr[] whitelistedAppsBsbt = null;

            try
            {
                AcquireDriver();

                // The BSTR conversion comes after AcquireDriver; if acquisition throws, the array
                // stays null and the finally block has nothing to free.
                whitelistedAppsBsbt = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                // Every array is paired with its own Length: for example, two LUIDs, three apps
                // and no IPs give counts 2, 3 and 0.
                var resultCode = NDivertControlWrapper.NDivertKillswitchEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)(ulong)adapterLuids.Length,
                    whitelistedAppsBsbt,
                    (UIntPtr)(ulong)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)(ulong)whitelistedIps.Length,
                    allowIncomingConnections);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on EnableInternetKillSwitch", exception, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                // Frees each BSTR after the driver call returns, whether it succeeded or threw, so
                // the native side must not keep these pointers past the call.
                if (whitelistedAppsBsbt != null)
                {
                    foreach (var bsbt in whitelistedAppsBsbt)
                    {
                        Marshal.FreeBSTR(bsbt);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same marshalling and cleanup pattern as EnableInternetKillSwitch but calls
        /// the leak-block entry point.
        /// </summary>
        public void EnableLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            IntPtr[] whitelistedAppsBsbt = null;
            try
            {
                AcquireDriver();

                whitelistedAppsBsbt = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                var resultCode = NDivertControlWrapper.NDivertLeakBlockEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)(ulong)adapterLuids.Length,
                    whitelistedAppsBsbt,
                    (UIntPtr)(ulong)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)(ulong)whitelistedIps.Length,
                    allowIncomingConnections);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on EnableLeakBlock", exception, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                if (whitelistedAppsBsbt != null)
                {
                    foreach (var bsbt in whitelistedAppsBsbt)
                    {
                        Marshal.FreeBSTR(bsbt);
                    }
                }
            }
        }

        public void DisableLeakBlock() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.NDivertLeaksBlockDisable);

        /// <summary>
        /// AcquireDriver is outside the try block; that needs no wrapping because AcquireDriver
        /// already throws only NDivertException.
        /// </summary>
        public bool IsLeakBlockEnabled()
        {
            AcquireDriver();

            try
            {
                // Starts as false and is overwritten by the driver through the ref argument; it is
                // returned only after the code has been validated.
                var result = false;
                var resultCode = NDivertControlWrapper.NDivertIsLeaksBlockEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);

                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsLeakBlockEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Same marshalling and BSTR cleanup as EnableLeakBlock, but calls the temporary leak-block
        /// entry point, which is enabled and queried separately.
        /// </summary>
        public void EnableTemporaryLeakBlock(string[] whitelistedApps, long[] adapterLuids, uint[] whitelistedIps, bool allowIncomingConnections)
        {
            IntPtr[] whitelistedAppsBsbt = null;
            try
            {
                AcquireDriver();

                whitelistedAppsBsbt = whitelistedApps.Select(x => Marshal.StringToBSTR(x)).ToArray();

                var resultCode = NDivertControlWrapper.TemporaryLeakBlockEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)(ulong)adapterLuids.Length,
                    whitelistedAppsBsbt,
                    (UIntPtr)(ulong)whitelistedApps.Length,
                    whitelistedIps,
                    (UIntPtr)(ulong)whitelistedIps.Length,
                    allowIncomingConnections);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on TemporaryLeakBlockEnable", exception, NDivertExceptionTypes.GeneralMessage);
            }
            finally
            {
                if (whitelistedAppsBsbt != null)
                {
                    foreach (var bsbt in whitelistedAppsBsbt)
                    {
                        Marshal.FreeBSTR(bsbt);
                    }
                }
            }
        }

        /// <summary>
        /// Switches off only the temporary leak block; the ordinary leak block is disabled through
        /// DisableLeakBlock.
        /// </summary>
        public void DisableTemporaryLeakBlock() => ExecuteActionAndInitializeDriver(NDivertControlWrapper.TemporaryLeakBlockDisable);

        /// <summary>
        /// Reads the temporary leak-block state the same way IsLeakBlockEnabled reads the ordinary
        /// one.
        /// </summary>
        public bool IsTemporaryLeakBlockEnabled()
        {
            AcquireDriver();

            try
            {
                var result = false;
                var resultCode = NDivertControlWrapper.IsTemporaryLeakBlockEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);
                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsTemporaryLeakBlockEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Only numeric arrays are passed, so there are no BSTRs to allocate and no finally block
        /// is needed.
        /// </summary>
        public void MeshnetLayersEnable(long[] adapterLuids, uint[] whitelistedIps)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertMeshnetLayersEnable(
                    _driverHandle,
                    adapterLuids,
                    (UIntPtr)(ulong)adapterLuids.Length,
                    whitelistedIps,
                    (UIntPtr)(ulong)whitelistedIps.Length);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on MeshnetLayersEnable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Needs only the handle; AcquireDriver is inside the try block here, with the same result
        /// because its exceptions already bypass the filter.
        /// </summary>
        public void MeshnetLayersDisable()
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertMeshnetLayersDisable(_driverHandle);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on MeshnetLayersDisable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Queries the driver for the meshnet layer state through a ref bool that defaults to
        /// false.
        /// </summary>
        public bool IsMeshnetLayersEnabled()
        {
            try
            {
                AcquireDriver();
                var result = false;
                var resultCode = NDivertControlWrapper.NDivertIsMeshnetLayersEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);
                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsMeshnetLayersEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Passes the executable path string straight to the native call; its marshalling is left
        /// to the wrapper's declaration.
        /// </summary>
        public void ThreatProtectionFirewallWhitelistRuleEnable(string pathToExecutable)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertThreatProtectionLayersEnable(_driverHandle, pathToExecutable);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ThreatProtectionFirewallWhitelistRuleEnable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Disables the threat-protection layers through the native call that the exception message
        /// names.
        /// </summary>
        public void ThreatProtectionFirewallWhitelistRuleDisable()
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertThreatProtectionLayersDisable(_driverHandle);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ThreatProtectionLayersDisable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Reports the threat-protection layer state read back from the driver.
        /// </summary>
        public bool IsThreatProtectionFirewallWhitelistRuleEnabled()
        {
            try
            {
                AcquireDriver();
                var result = false;
                var resultCode = NDivertControlWrapper.NDivertIsThreatProtectionLayersEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);
                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsThreatProtectionLayersEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Same query pattern as the other Is…Enabled methods, reading the kill-switch state.
        /// </summary>
        public bool IsInternetKillswitchEnabled()
        {
            AcquireDriver();

            try
            {
                var result = false;
                var resultCode = NDivertControlWrapper.NDivertIsKillswitchEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);

                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsInternetKillSwitchEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Replaces any active split configuration: it disables the current one, then enables the
        /// new one with both bind addresses passed by ref.
        /// </summary>
        public void SplitEnable(ref NDivertBindAddress splitAddress, ref NDivertBindAddress defaultAddress, bool splitForApps, NDivertPathArgs[] splitApps, NDivertPathArgs[] whitelistedApps)
        {
            try
            {
                AcquireDriver();
                // IsSplitEnabled and SplitDisable each call AcquireDriver again, which reuses the
                // handle that is already open.
                if (IsSplitEnabled())
                {
                    SplitDisable();
                }

                // Each app becomes two BSTRs, path then command line, so these arrays are twice
                // the length of the inputs.
                IntPtr[] splitAppBstr = MarshalSplitApps(splitApps);
                IntPtr[] whitelistedAppBstr = MarshalSplitApps(whitelistedApps);

                // The counts passed are the number of NDivertPathArgs entries, not the number of
                // BSTRs: three split apps give six BSTRs and a count of 3.
                var resultCode = NDivertControlWrapper.NDivertSplitEnable(
                    _driverHandle,
                    ref splitAddress,
                    ref defaultAddress,
                    splitForApps,
                    splitAppBstr,
                    (UIntPtr)(ulong)splitApps.Length,
                    whitelistedAppBstr,
                    (UIntPtr)(ulong)whitelistedApps.Length);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SplitEnable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Flattens each entry into a path followed by its command line; for example, entries
        /// (a.exe, "-x") and (b.exe, "") give [a.exe, -x, b.exe, ""].
        /// </summary>
        private IntPtr[] MarshalSplitApps(NDivertPathArgs[] splitApps)
        {
            var processes = new List<string>();

            foreach (var splitApp in splitApps)
            {
                processes.Add(splitApp.Path);
                processes.Add(splitApp.Cmd);
            }

            return processes.Select(x => Marshal.StringToBSTR(x)).ToArray();
        }

        /// <summary>
        /// Returns without a driver call when split is already off, so disabling twice never sends
        /// a disable request to the driver.
        /// </summary>
        public void SplitDisable()
        {
            try
            {
                // IsSplitEnabled acquires the driver itself, so the later AcquireDriver call only
                // finds the handle already open.
                if (!IsSplitEnabled())
                {
                    return;
                }
                AcquireDriver();

                var resultCode = NDivertControlWrapper.NDivertSplitDisable(_driverHandle);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SplitDisable", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Used by SplitEnable and SplitDisable to decide whether a disable request is needed.
        /// </summary>
        public bool IsSplitEnabled()
        {
            AcquireDriver();

            try
            {
                bool result = false;
                int resultCode = NDivertControlWrapper.NDivertIsSplitEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);
                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsSplitEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Reads the local-network block flag set by LocalNetworkBlockEnable and
        /// LocalNetworkBlockDisable.
        /// </summary>
        public bool IsLocalNetworkBlockEnabled()
        {
            AcquireDriver();

            try
            {
                var result = false;
                var resultCode = NDivertControlWrapper.NDivertIsLocalNetworkBlockEnabled(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);
                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on IsLocalNetworkBlockEnabled", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The struct filled in here is handed back to the driver through ReleaseVersionInfo;
        /// GetRunningDriverVersion also calls this during the version check.
        /// </summary>
        public NDivertVersionInfoStruct AcquireVersionInfo()
        {
            try
            {
                AcquireDriver();
                // Starts as a default struct and is filled in by the driver through the ref
                // argument.
                var versionInfo = new NDivertVersionInfoStruct();
                var resultCode = NDivertControlWrapper.NDivertAcquireVersionInfo(_driverHandle, ref versionInfo);
                ValidateDriverResponseCode(resultCode);
                return versionInfo;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on AcquireVersionInfo", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Takes back a struct obtained from AcquireVersionInfo, so the driver can release whatever
        /// it attached to it.
        /// </summary>
        public void ReleaseVersionInfo(NDivertVersionInfoStruct version)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertReleaseVersionInfo(_driverHandle, ref version);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseVersionInfo", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The GUID is generated here rather than by the driver and becomes the group's id; it is
        /// returned only when the driver accepted it.
        /// </summary>
        public Guid GroupCreate()
        {
            try
            {
                AcquireDriver();

                // A fresh GUID is made on every call, so two calls create two distinct groups.
                var groupGuid = Guid.NewGuid();

                var resultCode = NDivertControlWrapper.NDivertGroupCreate(_driverHandle, groupGuid);
                ValidateDriverResponseCode(resultCode);

                return groupGuid;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupCreate action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Removes the group with the given GUID, such as one returned by GroupCreate.
        /// </summary>
        public void GroupDestroy(Guid groupToDeleteId)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupDestroy(_driverHandle, groupToDeleteId);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupDestroy action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The driver writes the default group's GUID into result through the ref argument.
        /// </summary>
        public Guid GroupGetDefaultHandle()
        {
            // Declared outside the try block, but returned only after the result code has been
            // validated.
            Guid result = default;
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupGetDefaultHandle(_driverHandle, ref result);
                ValidateDriverResponseCode(resultCode);

                return result;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetDefaultHandle action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Hands the executable path to the driver as an unmanaged Unicode string for the given
        /// group.
        /// </summary>
        public void GroupAddExecutable(Guid groupHandleId, string pathToExecutable)
        {
            try
            {
                AcquireDriver();
                // StringToHGlobalAuto gives a Unicode copy on current Windows runtimes, as on the
                // delete path.
                var resultCode = NDivertControlWrapper.NDivertGroupAddExecutable(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable));
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupAddExecutable action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Same as GroupAddExecutable, but also passes the command line as a second unmanaged
        /// string.
        /// </summary>
        public void GroupAddExecutableWithCommandline(Guid groupHandleId, string pathToExecutable, string commandLine)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupAddExecutableCommandLine(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable), Marshal.StringToHGlobalAuto(commandLine));
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupAddExecutableWithCommandline action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Removes an executable from a group, passing the path the same way the add path does.
        /// </summary>
        public void GroupDelExecutable(Guid groupHandleId, string pathToExecutable)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupDelExecutable(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable));
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupDelExecutable action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The list is filled in by the driver and should be returned through ReleaseGroupList when
        /// it is no longer needed.
        /// </summary>
        public NDivertGroupHandleList GroupAcquireGroupList()
        {
            try
            {
                AcquireDriver();
                var groupHandleList = new NDivertGroupHandleList();
                var resultCode = NDivertControlWrapper.NDivertGroupAcquireGroupList(_driverHandle, ref groupHandleList);
                ValidateDriverResponseCode(resultCode);
                return groupHandleList;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on NDivertGroupAcquireGroupList action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Returns a list obtained from GroupAcquireGroupList to the driver.
        /// </summary>
        public void ReleaseGroupList(NDivertGroupHandleList groupHandleList)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupReleaseGroupList(_driverHandle, groupHandleList);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on ReleaseGroupList action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Reads the group's rule into a new struct through the ref argument.
        /// </summary>
        public NDivertGroupRule GroupGetRule(Guid groupHandleId)
        {
            try
            {
                AcquireDriver();
                var groupRule = new NDivertGroupRule();
                var resultCode = NDivertControlWrapper.NDivertGroupGetRule(_driverHandle, groupHandleId, ref groupRule);
                ValidateDriverResponseCode(resultCode);
                return groupRule;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The rule is passed by ref to the native setter; the caller's copy is not changed because
        /// it arrives here by value.
        /// </summary>
        public void GroupSetRule(Guid groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupSetRule(_driverHandle, groupHandleId, ref groupRule);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Uses the same native getter as GroupGetRule and returns the driver's current rule for
        /// the group.
        /// </summary>
        public NDivertGroupRule GetRule(Guid groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                AcquireDriver();
                var groupRuleOutput = new NDivertGroupRule();
                var resultCode = NDivertControlWrapper.NDivertGroupGetRule(_driverHandle, groupHandleId, ref groupRuleOutput);
                ValidateDriverResponseCode(resultCode);
                return groupRuleOutput;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// The weight is a single byte, so values range from 0 to 255.
        /// </summary>
        public void GroupSetWeight(Guid groupHandleId, byte weight)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertGroupSetWeight(_driverHandle, groupHandleId, weight);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupSetWeight action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Returns the byte the driver writes; the initial 0 is returned only if the driver reports
        /// success without writing it.
        /// </summary>
        public byte GroupGetWeight(Guid groupHandleId)
        {
            try
            {
                AcquireDriver();
                byte weight = 0;
                var resultCode = NDivertControlWrapper.NDivertGroupGetWeight(_driverHandle, groupHandleId, ref weight);
                ValidateDriverResponseCode(resultCode);
                return weight;
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on GroupGetWeight action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Sets a sublayer-wide weight as a signed 16-bit value, unlike the per-group byte weight.
        /// </summary>
        public void SublayerSetWeight(short weight)
        {
            try
            {
                AcquireDriver();
                var resultCode = NDivertControlWrapper.NDivertSetSublayerWeight(_driverHandle, weight);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                throw new NDivertException("Unhandled driver exception on SublayerSetWeight action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// True only while a handle is held; stopping, reinstalling or restarting the service
        /// resets it to false.
        /// </summary>
        public bool IsNDivertInitialized() => _driverHandle != IntPtr.Zero;

        /// <summary>
        /// When the service exists, it is started (or restarted when forced). When it is missing,
        /// the service is installed first, but only if healing is still allowed; otherwise
        /// NDivertServiceNotInstalled is thrown.
        /// </summary>
        public void EnsurePacketDivertDriverRunning(bool forceRestartService)
        {
            // Returns null when no device service matches by name or by display name.
            var service = GetNDivertServiceController();
            if (service != null)
            {
                StartService(service, forceRestartService);
                return;
            }

            // With no service present, any handle held belongs to a driver that is gone, so it is
            // dropped.
            _driverHandle = IntPtr.Zero;

            // Gives up without installing when there is no .sys path or two heal attempts have
            // already failed.
            if (!ShouldTryHealDriver)
            {
                throw new NDivertException("NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
            }

            // On failure, this throws through ThrowDriverHealFailure and increments the failure
            // count, so the start below is skipped.
            TryInstallPacketDivertDriver();

            // The service is looked up again because installation has just created it; if it is
            // still missing, StartService reports it as NDivertServiceNotRunning.
            StartService(GetNDivertServiceController(), forceRestartService);
        }

        /// <summary>
        /// Reinstalls the service when the running driver's version or image path differs from the
        /// bundled file: it releases the handle, stops and uninstalls the service, installs the
        /// bundled file and starts it again.
        /// </summary>
        private void EnsurePacketDivertDriverIsLatest()
        {
            try
            {
                // Prevent recursion
                if (_driverCheckInProgress)
                {
                    return;
                }

                _driverCheckInProgress = true;

                // Built from the bundled .sys file on disk.
                var driverVersion = GetBundledDriverVersion();
                // Null when the driver cannot be reached or its version cannot be read, which
                // forces the reinstall branch below.
                var runningVersion = GetRunningDriverVersion();

                if (driverVersion == runningVersion && IsRunningNewestInstance())
                {
                    return;
                }

                // A mismatch with healing disabled is reported with both versions in the message
                // instead of being repaired.
                if (!ShouldTryHealDriver)
                {
                    var msg = $"Running version: {runningVersion}. Bundled version: {driverVersion}";
                    throw new NDivertException("Driver version outdated, but driver healing backed off. " + msg, null, NDivertExceptionTypes.GeneralMessage);
                }

                // Restart a service to install a correct version
                ReleaseDriver();
                // The service is looked up again each time because the uninstall and install steps
                // replace it.
                StopService(GetNDivertServiceController());
                TryUninstallPacketDivertDriver();
                TryInstallPacketDivertDriver();
                StartService(GetNDivertServiceController(), false);
            }
            finally
            {
                // The finally block runs on every exit, including the early returns and any throw,
                // so the check is not repeated and the guard is cleared.
                _driverVersionsChecked = true;
                _driverCheckInProgress = false;
            }
        }

        /// <summary>
        /// True only when the registered service's ImagePath, without its \??\ prefix, equals the
        /// bundled .sys path, ignoring case.
        /// </summary>
        private bool IsRunningNewestInstance()
        {
            using RegistryKey key = Registry.LocalMachine
                .OpenSubKey("SYSTEM\\CurrentControlSet\\Services\\NDivert");
            // A missing service key or a non-string ImagePath counts as not the newest instance.
            if (key?.GetValue("ImagePath") is not string imagePath)
                return false;
            // Strips the NT object-manager prefix, so \??\C:\x\d.sys becomes C:\x\d.sys before the
            // comparison.
            var servicePath = imagePath.Replace("\\??\\", string.Empty);
            return string.Equals(servicePath, _driverSysPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <returns>Bundled ndivert.sys driver file version.</returns>
        private Version GetBundledDriverVersion()
        {
            var driverFile = FileVersionInfo.GetVersionInfo(_driverSysPath);
            return new Version(driverFile.FileMajorPart, driverFile.FileMinorPart, driverFile.FilePrivatePart);
        }

        /// <returns>Running driver file version. NULL if not running</returns>
        private Version GetRunningDriverVersion()
        {
            // Any failure here, including driver acquisition errors, means the version is unknown
            // rather than an error.
            try
            {
                NDivertVersionInfoStruct runningVersion = AcquireVersionInfo();
                // Build is the third part, to match the three-part Version made from the bundled
                // file, so equality compares exactly three numbers.
                return new Version(
                    major: runningVersion.SysMajor,
                    minor: runningVersion.SysMinor,
                    build: checked((int)runningVersion.SysBuild));
            }
            catch (Exception)
            {
                // A build number outside int range makes the checked cast throw, and this catch
                // turns it into null as well.
                return null;
            }
        }

        /// <summary>
        /// A running service is left alone unless a restart is forced. A stopped or stopping
        /// service is waited on until it reaches Stopped, then started and waited on until Running,
        /// each wait bounded by the shared transition timeout.
        /// </summary>
        private void StartService(ServiceController service, bool forceRestartService)
        {
            try
            {
                // Reading Status on a null controller throws NullReferenceException, which the
                // first catch turns into a clearer message.
                if (service.Status == ServiceControllerStatus.Running)
                {
                    if (forceRestartService)
                    {
                        StopService(service);
                    }
                    else
                    {
                        // If service is running do not restart
                        return;
                    }
                }

                // Any held handle belongs to the previous service instance, so it is dropped
                // before the service starts.
                _driverHandle = IntPtr.Zero;
                // Guards against starting while a stop is still pending; a service that does not
                // reach Stopped in time throws, which surfaces as NDivertServiceNotRunning.
                service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, Consts.ServiceStateTransitionTimeout);
            }
            catch (NullReferenceException nullReferenceException)
            {
                // Reached when the controller passed in is null, for example when the service is
                // still missing after an install.
                throw new NDivertException("Failed to start NDivert driver. ServiceController handle is null.", nullReferenceException, NDivertExceptionTypes.NDivertServiceNotRunning);
            }
            catch (Exception ex)
            {
                // Covers timeouts and start failures; the current status is included in the
                // message to help diagnosis.
                throw new NDivertException($"Failed to start NDivert driver; current service status: {service?.Status}", ex, NDivertExceptionTypes.NDivertServiceNotRunning);
            }
        }

        /// <summary>
        /// Null or already stopped services return quietly, so the heal path can call this even
        /// when no service exists.
        /// </summary>
        private void StopService(ServiceController service)
        {
            try
            {
                if (service == null || service.Status == ServiceControllerStatus.Stopped)
                {
                    return;
                }

                // Dropped before stopping because the handle becomes useless once the driver
                // unloads.
                _driverHandle = IntPtr.Zero;
                service.Stop();
                service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
            }
            catch (Exception exception)
            {
                throw new NDivertException($"Stopping NDivert service failed; current service status: {service?.Status}", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Registers the bundled .sys file as an auto-start kernel driver service in the NDIS
        /// load-order group with the configured dependencies; any failure is counted toward the
        /// heal limit and rethrown.
        /// </summary>
        private void TryInstallPacketDivertDriver()
        {
            try
            {
                // The service name and display name here must match the values
                // GetNDivertServiceController searches for, or the new service would not be found.
                var serviceConfig = new DriverServiceConfig(
                    name: "NDivert",
                    displayName: "LorbeRel Divert Driver",
                    access: (uint)Vanara.PInvoke.AdvApi32.ServiceAccessTypes.SERVICE_ALL_ACCESS,
                    type: Vanara.PInvoke.AdvApi32.ServiceTypes.SERVICE_KERNEL_DRIVER,
                    startType: Vanara.PInvoke.AdvApi32.ServiceStartType.SERVICE_AUTO_START,
                    errorControlType: Vanara.PInvoke.AdvApi32.ServiceErrorControlType.SERVICE_ERROR_NORMAL,
                    sysPath: _driverSysPath,
                    loadOrderGroup: "NDIS",
                    dependencies: Consts.DriverDependencies);
                _driverInstaller.Install(serviceConfig);
                // Reset failure counter on success
                _driverHealFailureCount = 0;
            }
            catch (Exception exception)
            {
                // Win32Error.FromException adds a readable Win32 error to the message;
                // ThrowDriverHealFailure always throws, so nothing after it runs.
                ThrowDriverHealFailure(
                    exception,
                    "NDivert driver service not installed: " + Win32Error.FromException(exception),
                    NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        /// <summary>
        /// Removes the service by name; a failure counts toward the heal limit like an install
        /// failure.
        /// </summary>
        private void TryUninstallPacketDivertDriver()
        {
            try
            {
                _driverInstaller.Uninstall("NDivert");
            }
            catch (Exception exception)
            {
                ThrowDriverHealFailure(
                    exception,
                    "NDivert driver service uninstall failed: " + Win32Error.FromException(exception),
                    NDivertExceptionTypes.NDivertServiceNotUninstalled);
            }
        }

        /// <summary>
        /// Every heal failure raises the count and drops the handle before rethrowing with the
        /// chosen exception type; for example, a second failed install makes the count 2 and turns
        /// healing off.
        /// </summary>
        private void ThrowDriverHealFailure(Exception e, string msg, NDivertExceptionTypes eType)
        {
            _driverHealFailureCount++;
            _driverHandle = IntPtr.Zero;
            throw new NDivertException(msg, e, eType);
        }

        /// <summary>
        /// A public stop that throws NDivertServiceNotInstalled when no service exists, whereas the
        /// private StopService returns quietly for a missing service.
        /// </summary>
        public void StopPacketDivertDriver()
        {
            ServiceController service = GetNDivertServiceController();
            if (service != null)
            {
                try
                {
                    if (service.Status == ServiceControllerStatus.Running)
                    {
                        service.Stop();
                        service.WaitForStatus(ServiceControllerStatus.Stopped, Consts.ServiceStateTransitionTimeout);
                    }
                }
                catch (Exception exception)
                {
                    throw new NDivertException($"Failed to stop NDivert driver service; current service status: {service.Status}", exception, NDivertExceptionTypes.GeneralMessage);
                }
            }
            else
            {
                throw new NDivertException($"NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        /// <summary>
        /// Shared path for operations that take only the handle: the driver is acquired first so
        /// _driverHandle is valid when the action runs.
        /// </summary>
        private void ExecuteActionAndInitializeDriver(Func<IntPtr, int> actionToExecute)
        {
            AcquireDriver();
            ExecuteAction(actionToExecute);
        }

        /// <summary>
        /// Calls the native entry point with the current handle and validates its return code.
        /// </summary>
        private void ExecuteAction(Func<IntPtr, int> actionToExecute)
        {
            try
            {
                var resultCode = actionToExecute(_driverHandle);
                ValidateDriverResponseCode(resultCode);
            }
            catch (Exception exception) when (exception is not NDivertException)
            {
                // The delegate's Method is included so the message names the native function that
                // failed.
                throw new NDivertException($"Unhandled driver exception on {actionToExecute.Method} action", exception, NDivertExceptionTypes.GeneralMessage);
            }
        }

        private string AcquireError(int errorCode)
        {
            try
            {
                var errorMessagePtr = NDivertControlWrapper.NDivertAcquireError(errorCode);
                if (errorMessagePtr == IntPtr.Zero)
                {
                    return $"NDivertAcquireError returned zero response. ErrorCode: {errorCode}";
                }

                var errorMessage = Marshal.PtrToStringAnsi(errorMessagePtr);
                NDivertControlWrapper.NDivertReleaseError(errorMessagePtr);

                return errorMessage;
            }
            catch (Exception exception)
            {
                return $"Failed to Acquire error message. ErrorCode: {errorCode} Message: {exception.Message}";
            }
        }

        /// <summary>
        /// NOTE: BLOCKING call!
        /// Should be executed only from NDivertSupportWorker.
        /// </summary>
        /// <param name="resultCode"></param>
        private void ValidateDriverResponseCode(int resultCode)
        {
            // Zero is the only success code; any other value becomes an NDivertException carrying
            // that code.
            if (resultCode != 0)
            {
                throw new NDivertException(resultCode, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// NOTE: BLOCKING call!
        /// Should be executed only from NDivertSupportWorker.
        /// </summary>
        private void GetDriverHandleRetry(int maxRetries)
        {
            // Holds the last attempt's code, so if every attempt fails, the final failure is the
            // one reported.
            int resultCode = 0;
            // For example, with maxRetries 3: a failure, another failure, then success exits the
            // loop with code 0, and validation passes.
            for (int i = 0; i < maxRetries; i++)
            {
                resultCode = NDivertControlWrapper.NDivertAcquireDriver(ref _driverHandle);
                if (resultCode == 0)
                {
                    break;
                }

                // Clears any handle the failed attempt may have left; ReleaseDriver does nothing
                // when the handle is still IntPtr.Zero.
                ReleaseDriver();
            }

            // Throws only when every attempt failed.
            ValidateDriverResponseCode(resultCode);
        }

        /// <summary>
        /// Searches device services by service name first, then by display name, and returns null
        /// when neither matches.
        /// </summary>
        private ServiceController GetNDivertServiceController()
        {
            return ServiceController.GetDevices().FirstOrDefault(IsServiceNameNDiverts)
                   ?? ServiceController.GetDevices().FirstOrDefault(IsServiceDisplayNameNDiverts);
        }

        /// <summary>
        /// Both comparisons ignore case using the current culture.
        /// </summary>
        private bool IsServiceNameNDiverts(ServiceController service) => service.ServiceName.Equals("NDivert", StringComparison.CurrentCultureIgnoreCase);
        private bool IsServiceDisplayNameNDiverts(ServiceController service) => service.DisplayName.Equals("LorbeRel Divert Driver", StringComparison.CurrentCultureIgnoreCase);
    }
}
