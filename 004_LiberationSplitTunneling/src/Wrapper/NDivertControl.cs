/*
 * Controls a split tunneling driver through a native control library and the Windows service
 * manager, choosing between x64 and x86 imports of the same entry points on each call by checking
 * Environment.Is64BitProcess. All instance methods share one field, the driver handle. Most driver
 * operations first call AcquireDriver, which makes sure the driver's device service is running and
 * obtains the handle only when none is held, and then pass that handle to the native call. The
 * native calls that return an int use zero for success, and ValidateDriverResponseCode turns any
 * other value into an NDivertException. Catch filters wrap every other exception type in a
 * GeneralMessage NDivertException and let NDivertException pass through unchanged, so callers only
 * need to handle that one type.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using Liberation.PacketDivert.Wrapper;

namespace Liberation.SplitTunneling.Wrapper
{
    /// <summary>
    /// This class Handles the NDivertControl.
    /// Also provides services for windows SCM.
    /// You can use NDivertControl to manage and configure the status of NDivert driver, such us: NDivertGroupCreate, NDivertGroupGetDefaultHandle, NDivertGroupAddExecutable,
    /// NDivertGroupAddExecutableCommandLine, NDivertGroupDelExecutable, NDivertSaveConfiguration, NDivertLoadConfiguration, NDivertGroupReleaseGroupList.
    /// Almost all API report status using the Native Code of NDivertControl, the success ones are 0, all other values are mapped to NDivertException.
    /// </summary>
    public class NDivertControl
    {
        #region DriverImports

        /// <summary>
        /// Each entry point is imported twice with the same EntryPoint name, once from the x64
        /// folder and once from the x86 folder, all with the Cdecl convention. P/Invoke loads a
        /// library only when one of its functions is first called, so a process only ever loads the
        /// folder that matches its bitness.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireDriver")]
        internal static extern int NDivertAcquireDriver_x64(ref IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireDriver")]
        internal static extern int NDivertAcquireDriver_x86(ref IntPtr handle);

        /// <summary>
        /// Release also takes the handle by ref. ReleaseDriver sets the field to zero itself
        /// afterwards, whatever the native side wrote back.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseDriver")]
        internal static extern int NDivertReleaseDriver_x64(ref IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseDriver")]
        internal static extern int NDivertReleaseDriver_x86(ref IntPtr handle);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStart")]
        internal static extern int NDivertDriverStart_x64(IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStart")]
        internal static extern int NDivertDriverStart_x86(IntPtr handle);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStop")]
        internal static extern int NDivertDriverStop_x64(IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_DriverStop")]
        internal static extern int NDivertDriverStop_x86(IntPtr handle);

        /// <summary>
        /// Fills a caller-supplied struct by ref. The struct is later handed back to the matching
        /// release import below.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireVersionInfo")]
        internal static extern int NDivertAcquireVersionInfo_x64(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireVersionInfo")]
        internal static extern int NDivertAcquireVersionInfo_x86(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseVersionInfo")]
        internal static extern int NDivertReleaseVersionInfo_x64(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseVersionInfo")]
        internal static extern int NDivertReleaseVersionInfo_x86(IntPtr handle, ref NDivertVersionInfoStruct vinfo);

        /// <summary>
        /// Returns a pointer to an ANSI message for a status code rather than a status.
        /// AcquireError copies the text and then passes the pointer to the release import that
        /// follows.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireError")]
        internal static extern IntPtr NDivertAcquireError_x64(int code);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_AcquireError")]
        internal static extern IntPtr NDivertAcquireError_x86(int code);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseError")]
        internal static extern void NDivertReleaseError_x64(IntPtr error);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_ReleaseError")]
        internal static extern void NDivertReleaseError_x86(IntPtr error);

        /// <summary>
        /// Group handles are 64-bit ulong values on both bitnesses, while the driver handle is
        /// pointer-sized.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupCreate")]
        internal static extern int NDivertGroupCreate_x64(IntPtr handle, ref ulong group);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupCreate")]
        internal static extern int NDivertGroupCreate_x86(IntPtr handle, ref ulong group);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDestroy")]
        internal static extern int NDivertGroupDestroy_x64(IntPtr handle, ulong group);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDestroy")]
        internal static extern int NDivertGroupDestroy_x86(IntPtr handle, ulong group);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetDefaultHandle")]
        internal static extern int NDivertGroupGetDefaultHandle_x64(IntPtr handle, ref ulong group);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetDefaultHandle")]
        internal static extern int NDivertGroupGetDefaultHandle_x86(IntPtr handle, ref ulong group);

        /// <summary>
        /// Paths are declared as IntPtr rather than string, so callers must marshal the text into
        /// unmanaged memory themselves before the call.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutable")]
        internal static extern int NDivertGroupAddExecutable_x64(IntPtr handle, ulong group, IntPtr path);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutable")]
        internal static extern int NDivertGroupAddExecutable_x86(IntPtr handle, ulong group, IntPtr path);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutableCommandLine")]
        internal static extern int NDivertGroupAddExecutableCommandLine_x64(IntPtr handle, ulong group, IntPtr path, IntPtr cmdline);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAddExecutableCommandLine")]
        internal static extern int NDivertGroupAddExecutableCommandLine_x86(IntPtr handle, ulong group, IntPtr path, IntPtr cmdline);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDelExecutable")]
        internal static extern int NDivertGroupDelExecutable_x64(IntPtr handle, ulong group, IntPtr path);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupDelExecutable")]
        internal static extern int NDivertGroupDelExecutable_x86(IntPtr handle, ulong group, IntPtr path);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SaveConfiguration")]
        internal static extern int NDivertSaveConfiguration_x64(IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SaveConfiguration")]
        internal static extern int NDivertSaveConfiguration_x86(IntPtr handle);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LoadConfiguration")]
        internal static extern int NDivertLoadConfiguration_x64(IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_LoadConfiguration")]
        internal static extern int NDivertLoadConfiguration_x86(IntPtr handle);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReset")]
        internal static extern int NDivertGroupReset_x64(IntPtr handle);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReset")]
        internal static extern int NDivertGroupReset_x86(IntPtr handle);

        /// <summary>
        /// The list is filled by ref on acquire and passed back by value on release.
        /// ReleaseGroupList expects the value that GroupAcquireGroupList returned.
        /// </summary>
        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAcquireGroupList")]
        internal static extern int NDivertGroupAcquireGroupList_x64(IntPtr handle, ref NDivertGroupHandleList list);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupAcquireGroupList")]
        internal static extern int NDivertGroupAcquireGroupList_x86(IntPtr handle, ref NDivertGroupHandleList list);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReleaseGroupList")]
        internal static extern int NDivertGroupReleaseGroupList_x64(IntPtr handle, NDivertGroupHandleList list);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupReleaseGroupList")]
        internal static extern int NDivertGroupReleaseGroupList_x86(IntPtr handle, NDivertGroupHandleList list);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetRule")]
        internal static extern int NDivertGroupSetRule_x64(IntPtr handle, ulong group, ref NDivertGroupRule rule);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetRule")]
        internal static extern int NDivertGroupSetRule_x86(IntPtr handle, ulong group, ref NDivertGroupRule rule);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetRule")]
        internal static extern int NDivertGroupGetRule_x64(IntPtr handle, ulong group, ref NDivertGroupRule rule);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetRule")]
        internal static extern int NDivertGroupGetRule_x86(IntPtr handle, ulong group, ref NDivertGroupRule rule);

        /// <summary>
        /// Group weight is a single byte, giving 0 to 255. The sublayer weight imports below take a
        /// 16-bit short instead.
        /// </summary>
        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetWeight")]
        internal static extern int NDivertGroupSetWeight_x86(IntPtr handle, ulong group, byte weight);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupSetWeight")]
        internal static extern int NDivertGroupSetWeight_x64(IntPtr handle, ulong group, byte weight);

        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetWeight")]
        internal static extern int NDivertGroupGetWeight_x86(IntPtr handle, ulong group, ref byte weight);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_GroupGetWeight")]
        internal static extern int NDivertGroupGetWeight_x64(IntPtr handle, ulong group, ref byte weight);

        /// <summary>
        /// The managed names use SetSublayerWeight, but the exported entry point is
        /// NDivert_SublayerSetWeight.
        /// </summary>
        [DllImport("x86\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SublayerSetWeight")]
        internal static extern int NDivertSetSublayerWeight_x86(IntPtr handle, short weight);

        [DllImport("x64\\NDivertControl.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "NDivert_SublayerSetWeight")]
        internal static extern int NDivertSetSublayerWeight_x64(IntPtr handle, short weight);

        #endregion


        #region DriverAPIs

        /// <summary>
        /// Acquires the driver and sets the driver handle.
        /// </summary>
        public void AcquireDriver()
        {
            // Only exceptions that are not NDivertException are wrapped here. Failures from
            // service control and from status validation already arrive as NDivertException and
            // keep their own type.
            try
            {
                // Runs on every call, before the handle check, so each driver operation queries
                // the service state. If the service was not running, this starts it and resets the
                // handle to zero, and the check below then forces a new native acquire.
                EnsureSplitTunnelingDriverRunning(false);

                // Returns early when a handle is already held, so repeated operations reuse one
                // handle. For example, after GroupCreate has acquired it, GroupAddExecutable skips
                // straight to its own native call.
                if (IsNDivertInitialized())
                    return;

                // The conditional evaluates only the import that matches the process bitness, so
                // the other library's function is never called.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertAcquireDriver_x64(ref _driverHandle)
                    : NDivertAcquireDriver_x86(ref _driverHandle);

                // If the native call returns a nonzero status, this throws, but the native side
                // may already have written to _driverHandle.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps failures such as a missing DLL or entry point, which P/Invoke raises as
                // ordinary exceptions, in a GeneralMessage NDivertException that keeps the
                // original as the inner exception.
                throw new NDivertException("Unhandled driver exception on AcquireDriver action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Releases the driver and clears the driver handle.
        /// </summary>
        public void ReleaseDriver()
        {
            try
            {
                // Does nothing when no handle is held, so a second ReleaseDriver call in a row
                // returns at once.
                if (_driverHandle == IntPtr.Zero)
                    return;

                // Releases the driver handle through the import that matches the process bitness.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertReleaseDriver_x64(ref _driverHandle)
                    : NDivertReleaseDriver_x86(ref _driverHandle);

                // The field is cleared before the status is checked, so even when release reports
                // a failure the object forgets the handle and the next AcquireDriver requests a
                // new one.
                _driverHandle = IntPtr.Zero;
                // Throws an NDivertException for a nonzero status after the handle has already
                // been cleared.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Non-NDivertException failures from the release are wrapped with this message as
                // GeneralMessage.
                throw new NDivertException("Unhandled driver exception on ReleaseDriver action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Starts the driver.
        /// </summary>
        public void DriverStart()
        {
            // The import method groups convert to Func<IntPtr, int>, which lets the handle-only
            // imports share one acquire, call and validate path.
            ExecuteActionAndInitializeDriver(NDivertDriverStart_x64, NDivertDriverStart_x86);
        }

        /// <summary>
        /// Stops the driver.
        /// </summary>
        public void DriverStop()
        {
            // Follows the same path as DriverStart: acquire the handle if needed, call the
            // matching import, then validate the status.
            ExecuteActionAndInitializeDriver(NDivertDriverStop_x64, NDivertDriverStop_x86);
        }

        /// <summary>
        /// Load the driver's configuration.
        /// </summary>
        public void LoadConfiguration()
        {
            // Loads the configuration through the shared path. Any nonzero status surfaces as an
            // NDivertException.
            ExecuteActionAndInitializeDriver(NDivertLoadConfiguration_x64, NDivertLoadConfiguration_x86);
        }

        /// <summary>
        /// Save the driver's configuration.
        /// </summary>
        public void SaveConfiguration()
        {
            // Saves the configuration through the shared path, which acquires the handle first.
            ExecuteActionAndInitializeDriver(NDivertSaveConfiguration_x64, NDivertSaveConfiguration_x86);
        }

        /// <summary>
        /// Resets the driver's groups.
        /// </summary>
        public void GroupReset()
        {
            // Resets the groups through the same shared helper as the other handle-only
            // operations.
            ExecuteActionAndInitializeDriver(NDivertGroupReset_x64, NDivertGroupReset_x86);
        }

        /// <summary>
        /// Acquire the driver's version information.
        /// </summary>
        /// <returns> NDivertVersionInfoStruct struct </returns>
        public NDivertVersionInfoStruct AcquireVersionInfo()
        {
            // The methods below repeat one pattern: acquire the handle, call the matching import,
            // validate the status, and wrap foreign exceptions.
            try
            {
                AcquireDriver();
                // Starts as a default struct that the native call fills. It is returned only when
                // the status is zero.
                var result = new NDivertVersionInfoStruct();

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertAcquireVersionInfo_x64(_driverHandle, ref result)
                    : NDivertAcquireVersionInfo_x86(_driverHandle, ref result);

                // On a nonzero status this throws, so the partly filled struct never reaches the
                // caller.
                ValidateDriverResponseCode(exceptionResult);
                return result;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps exceptions raised during the native call or struct marshaling as
                // GeneralMessage.
                throw new NDivertException("Unhandled driver exception on AcquireVersionInfo", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Releases driver's version information.
        /// </summary>
        /// <param name="version">NDivertVersionInfoStruct struct</param>
        public void ReleaseVersionInfo(NDivertVersionInfoStruct version)
        {
            try
            {
                // Acquires the handle before the release call, even though the struct came from an
                // earlier acquire.
                AcquireDriver();

                // The parameter is a local copy, so passing it by ref only lets the native side
                // see and change that copy.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertReleaseVersionInfo_x64(_driverHandle, ref version)
                    : NDivertReleaseVersionInfo_x86(_driverHandle, ref version);

                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps non-NDivertException failures from the release call as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on ReleaseVersionInfo", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Create a new driver group (handle).
        /// </summary>
        /// <returns> ulong which represents the driver group (handle) </returns>
        public ulong GroupCreate()
        {
            try
            {
                AcquireDriver();
                // Starts at zero and is overwritten by the native call. A caller never receives
                // this zero, because a failing status throws before the return.
                var handle = 0ul;

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupCreate_x64(_driverHandle, ref handle)
                    : NDivertGroupCreate_x86(_driverHandle, ref handle);

                // Throws an NDivertException for a nonzero status before the handle is returned.
                ValidateDriverResponseCode(exceptionResult);
                return handle;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from group creation as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupCreate action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Destroys a driver's group.
        /// </summary>
        public void GroupDestroy(ulong groupToDeleteId)
        {
            try
            {
                // Makes sure the driver handle is held before destroying the group.
                AcquireDriver();

                // The group id is passed by value, and the caller learns the outcome only from the
                // status check below.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupDestroy_x64(_driverHandle, groupToDeleteId)
                    : NDivertGroupDestroy_x86(_driverHandle, groupToDeleteId);

                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from group destruction as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupDestroy action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquires the driver's default group handle.
        /// </summary>
        /// <returns>ulong which represents the driver group (handle)</returns>
        public ulong GroupGetDefaultHandle()
        {
            try
            {
                // Makes sure the driver handle is held before asking for the default group.
                AcquireDriver();
                // Starts at zero and is filled by the native call, following the same out-by-ref
                // pattern as GroupCreate.
                var result = 0ul;

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupGetDefaultHandle_x64(_driverHandle, ref result)
                    : NDivertGroupGetDefaultHandle_x86(_driverHandle, ref result);

                // Throws on a nonzero status, so only a handle reported as successful is returned.
                ValidateDriverResponseCode(exceptionResult);
                return result;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the default group query as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupGetDefaultHandle action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Adds an executable to a driver's group.
        /// </summary>
        public void GroupAddExecutable(ulong groupHandleId, string pathToExecutable)
        {
            try
            {
                // Makes sure the driver handle is held before adding the executable.
                AcquireDriver();

                // Marshal.StringToHGlobalAuto copies the path into unmanaged memory, as UTF-16 on
                // Windows. Because the copy sits inside the chosen branch of the conditional, only
                // one copy is made per call.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupAddExecutable_x64(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable))
                    : NDivertGroupAddExecutable_x86(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable));

                // Throws an NDivertException when the native add reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the add as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupAddExecutable action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Adds an executable (cmd line arguments included) to a driver's group.</summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <param name="pathToExecutable">Fully quilified executable name.</param>
        /// <param name="commandLine">Any run time assigned arguments</param>
        public void GroupAddExecutableWithCommandline(ulong groupHandleId, string pathToExecutable, string commandLine)
        {
            try
            {
                // Makes sure the driver handle is held before adding the executable with its
                // command line.
                AcquireDriver();

                // Both the path and the command line are copied to unmanaged memory in the
                // selected branch and passed as two separate pointers.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupAddExecutableCommandLine_x64(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable), Marshal.StringToHGlobalAuto(commandLine))
                    : NDivertGroupAddExecutableCommandLine_x86(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable), Marshal.StringToHGlobalAuto(commandLine));

                // Throws an NDivertException when the native add reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the add as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupAddExecutableWithCommandline action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Removes an executable from a driver's group.
        /// </summary>
        public void GroupDelExecutable(ulong groupHandleId, string pathToExecutable)
        {
            try
            {
                // Makes sure the driver handle is held before removing the executable.
                AcquireDriver();

                // Removal takes the path in the same form as GroupAddExecutable, copied with
                // StringToHGlobalAuto, so the driver sees the same encoding for add and remove.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupDelExecutable_x64(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable))
                    : NDivertGroupDelExecutable_x86(_driverHandle, groupHandleId, Marshal.StringToHGlobalAuto(pathToExecutable));

                // Throws an NDivertException when the native remove reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the remove as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupDelExecutable action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquire all group handles
        /// </summary>
        /// <returns>NDivertGroupHandleList struct</returns>
        public NDivertGroupHandleList GroupAcquireGroupList()
        {
            try
            {
                // Makes sure the driver handle is held before requesting the group list.
                AcquireDriver();
                // A default list that the native side fills by ref. Pass the returned value to
                // ReleaseGroupList when done with it.
                var handleList = new NDivertGroupHandleList();

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupAcquireGroupList_x64(_driverHandle, ref handleList)
                    : NDivertGroupAcquireGroupList_x86(_driverHandle, ref handleList);

                // Throws an NDivertException for a nonzero status before the list is returned.
                ValidateDriverResponseCode(exceptionResult);
                return handleList;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the list request as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on NDivertGroupAcquireGroupList action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Releases all group handles
        /// </summary>
        /// <param name="groupHandleList">NDivertGroupHandleList struct</param>
        public void ReleaseGroupList(NDivertGroupHandleList groupHandleList)
        {
            try
            {
                // Acquires the handle if needed before handing the list back to the native side.
                AcquireDriver();

                // Unlike the acquire import, this one receives the list by value.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupReleaseGroupList_x64(_driverHandle, groupHandleList)
                    : NDivertGroupReleaseGroupList_x86(_driverHandle, groupHandleList);

                // Throws an NDivertException when the native release reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the list release as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on ReleaseGroupList action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquire driver's group rule.
        /// </summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <returns>NDivertGroupRule struct </returns>
        public NDivertGroupRule GroupGetRule(ulong groupHandleId)
        {
            try
            {
                // Makes sure the driver handle is held before reading the rule.
                AcquireDriver();
                // A fresh default rule is passed by ref, so the returned value holds only what the
                // native side wrote.
                var driverRule = new NDivertGroupRule();

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupGetRule_x64(_driverHandle, groupHandleId, ref driverRule)
                    : NDivertGroupGetRule_x86(_driverHandle, groupHandleId, ref driverRule);

                // Throws an NDivertException for a nonzero status before the rule is returned.
                ValidateDriverResponseCode(exceptionResult);
                return driverRule;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the rule read as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Set driver's group rule.
        /// </summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <param name="groupRule">NDivertGroupRule struct </param>
        public void GroupSetRule(ulong groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                // Makes sure the driver handle is held before setting the rule.
                AcquireDriver();
                // The ref argument needs a variable, so the rule is passed through this local.
                var driverRule = groupRule;

                // Passes the rule by ref to the import that matches the process bitness.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupSetRule_x64(_driverHandle, groupHandleId, ref driverRule)
                    : NDivertGroupSetRule_x86(_driverHandle, groupHandleId, ref driverRule);

                // Throws an NDivertException when the native call reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the rule update as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquire driver's group rule.
        /// </summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <returns>NDivertGroupRule struct </returns>
        public NDivertGroupRule GetRule(ulong groupHandleId, NDivertGroupRule groupRule)
        {
            try
            {
                // Makes sure the driver handle is held before reading the rule.
                AcquireDriver();
                // Reads the rule into a new default struct, the same way GroupGetRule does, and
                // returns what the native side fills in.
                var driverRule = new NDivertGroupRule();

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupGetRule_x64(_driverHandle, groupHandleId, ref driverRule)
                    : NDivertGroupGetRule_x86(_driverHandle, groupHandleId, ref driverRule);

                // Throws an NDivertException for a nonzero status before the rule is returned.
                ValidateDriverResponseCode(exceptionResult);
                return driverRule;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the rule read as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupGetRule action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Set driver's group weight.
        /// </summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <param name="weight">assigning weight</param>
        public void GroupSetWeight(ulong groupHandleId, byte weight)
        {
            try
            {
                // Makes sure the driver handle is held before setting the weight.
                AcquireDriver();

                // The byte type keeps the weight within 0 to 255 before it reaches the native
                // side.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupSetWeight_x64(_driverHandle, groupHandleId, weight)
                    : NDivertGroupSetWeight_x86(_driverHandle, groupHandleId, weight);

                // Throws an NDivertException when the native call reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the weight update as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupSetWeight action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Acquire driver's assigned group weight.
        /// </summary>
        /// <param name="groupHandleId">driver group (handle)</param>
        /// <returns>assigned weight</returns>
        public byte GroupGetWeight(ulong groupHandleId)
        {
            try
            {
                // Makes sure the driver handle is held before reading the weight.
                AcquireDriver();
                // Starts at zero and is overwritten by the native call. A failing status throws
                // before this value can be returned.
                var weight = (byte)0;

                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertGroupGetWeight_x64(_driverHandle, groupHandleId, ref weight)
                    : NDivertGroupGetWeight_x86(_driverHandle, groupHandleId, ref weight);

                // Throws an NDivertException for a nonzero status before the weight is returned.
                ValidateDriverResponseCode(exceptionResult);
                return weight;
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the weight read as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on GroupGetWeight action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// 	Set driver's sublayer weight.
        /// </summary>
        /// <param name="weight"> assinging weight</param>
        public void SublayerSetWeight(short weight)
        {
            try
            {
                // Makes sure the driver handle is held before setting the sublayer weight.
                AcquireDriver();

                // The short parameter gives a signed 16-bit range, from -32768 to 32767, and the
                // value is passed through unchanged.
                var exceptionResult = Environment.Is64BitProcess
                    ? NDivertSetSublayerWeight_x64(_driverHandle, weight)
                    : NDivertSetSublayerWeight_x86(_driverHandle, weight);

                // Throws an NDivertException when the native call reports a nonzero status.
                ValidateDriverResponseCode(exceptionResult);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // Wraps foreign exceptions from the sublayer update as GeneralMessage.
                throw new NDivertException("Unhandled driver exception on SublayerSetWeight action", e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        #endregion

        /// <summary>
        /// Checks whether NDivert driver has been initialized.
        /// </summary>
        /// <returns>Returns <c>true</c> if NDivert driver has been initialized otherwise <c>false</c>.</returns>
        public bool IsNDivertInitialized()
        {
            // Reports only whether a handle is held. It does not query the service, so it can stay
            // true after StopSplitTunnelingDriver has stopped the service.
            return _driverHandle != IntPtr.Zero;
        }

        /// <summary>
        /// Starts the split tunneling driver.
        /// </summary>
        /// <exception cref="NDivertException">Thrown if split tunneling driver can not be started.</exception>
        public void EnsureSplitTunnelingDriverRunning(bool forceRestartService)
        {
            // Null means no device service with the expected name is registered.
            var ndivertService = GetNDivertServiceController();

            // Only a registered service can be started or restarted. The else branch handles an
            // unregistered one.
            if (ndivertService != null)
            {
                // Failures from reading the status, stopping, waiting or starting are all reported
                // together as NDivertServiceNotRunning.
                try
                {
                    // A running service with no forced restart leaves both the service and the
                    // handle untouched.
                    if (ndivertService.Status == ServiceControllerStatus.Running)
                    {
                        // A forced restart goes on to stop the service and then falls through to
                        // the start step below.
                        if (forceRestartService)
                        {
                            // The handle is dropped before the restart, so the next AcquireDriver
                            // obtains a new one instead of reusing a handle from before the
                            // restart.
                            _driverHandle = IntPtr.Zero;

                            // Asks the service manager to stop the running service.
                            ndivertService.Stop();
                            // Blocks with no timeout until the service reports Stopped, so the
                            // Start call that follows is not issued while the service is still
                            // stopping.
                            ndivertService.WaitForStatus(ServiceControllerStatus.Stopped);
                        }
                        else
                        {
                            // Returns without starting anything, because the service is already
                            // running and no restart was asked for.
                            return;
                        }
                    }

                    // Reached for a forced restart and for any status other than Running. For
                    // example, a Stopped service ends up here, the handle is cleared, Start is
                    // called, and AcquireDriver then sees a zero handle and acquires a new one.
                    _driverHandle = IntPtr.Zero;
                    // ServiceController.Start returns without waiting for the service to reach
                    // Running.
                    ndivertService.Start();
                }
                catch (Exception ex)
                {
                    // Keeps the service controller's exception as the inner exception so the
                    // underlying cause is still available.
                    throw new NDivertException("NDivert driver service not running", ex, NDivertExceptionTypes.NDivertServiceNotRunning);
                }
            }
            else
            {
                // Clears any stale handle even though the call then fails, so IsNDivertInitialized
                // reports false afterwards.
                _driverHandle = IntPtr.Zero;

                // Uses the NotInstalled type with no inner exception, which lets callers tell a
                // missing service apart from one that failed to start.
                throw new NDivertException("NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        /// <summary>
        /// Stops the split tunneling driver.
        /// </summary>
        /// <exception cref="NDivertException">Thrown if split tunneling driver can not be stopped.</exception>
        public void StopSplitTunnelingDriver()
        {
            // Looks up the same device service by name that EnsureSplitTunnelingDriverRunning
            // uses.
            var ndivertService = GetNDivertServiceController();

            // Only a registered service can be stopped. The else branch reports an unregistered
            // one.
            if (ndivertService != null)
            {
                // Any failure while reading the status or stopping is wrapped as a GeneralMessage
                // NDivertException.
                try
                {
                    // Only a Running service is stopped. Any other status, including StartPending,
                    // is left alone.
                    if (ndivertService.Status == ServiceControllerStatus.Running)
                    {
                        // Stop returns without waiting for Stopped, and _driverHandle is left as
                        // it is. The next AcquireDriver finds the service not running, starts it
                        // and clears the handle.
                        ndivertService.Stop();
                    }
                }
                catch (Exception ex)
                {
                    // Keeps the service controller's exception as the inner exception.
                    throw new NDivertException("Failed to stop NDivert driver service", ex, NDivertExceptionTypes.GeneralMessage);
                }
            }
            else
            {
                // Reports a missing service with the same NotInstalled type that
                // EnsureSplitTunnelingDriverRunning uses.
                throw new NDivertException("NDivert driver service not installed", null, NDivertExceptionTypes.NDivertServiceNotInstalled);
            }
        }

        /// <summary>
        /// Shared body for the handle-only operations: obtain the handle through AcquireDriver,
        /// then run the selected import with it.
        /// </summary>
        private void ExecuteActionAndInitializeDriver(Func<IntPtr, int> actionToExecuteX64, Func<IntPtr, int> actionToExecuteX86)
        {
            // Exceptions from AcquireDriver are already NDivertException and propagate before
            // ExecuteAction is reached.
            AcquireDriver();
            ExecuteAction(actionToExecuteX64, actionToExecuteX86);
        }

        /// <summary>
        /// Runs whichever of the two delegates matches the process bitness against the current
        /// handle and validates its status.
        /// </summary>
        private void ExecuteAction(Func<IntPtr, int> actionToExecuteX64, Func<IntPtr, int> actionToExecuteX86)
        {
            // The delegate is chosen outside the try block so the catch can name the chosen method
            // in its message.
            var action = Environment.Is64BitProcess ? actionToExecuteX64 : actionToExecuteX86;

            try
            {
                // Passes the current _driverHandle, which AcquireDriver has just ensured is set.
                var result = action(_driverHandle);
                // Throws an NDivertException for a nonzero status, and the catch filter below lets
                // it pass through unchanged.
                ValidateDriverResponseCode(result);
            }
            catch (Exception e) when (!(e is NDivertException))
            {
                // The message uses the MethodInfo's string form, for example "Int32
                // NDivertDriverStart_x64(IntPtr)", so the log shows which import and bitness
                // failed.
                throw new NDivertException(string.Format("Unhandled driver exception on {0} action", action.Method), e, NDivertExceptionTypes.GeneralMessage);
            }
        }

        /// <summary>
        /// Turns a native status code into readable text. It never throws: every failure is turned
        /// into a descriptive string.
        /// </summary>
        private string AcquireError(int errorCode)
        {
            try
            {
                // Asks the native side for the message pointer that matches the code.
                var exceptionPointer = Environment.Is64BitProcess ? NDivertAcquireError_x64(errorCode) : NDivertAcquireError_x86(errorCode);

                // A null pointer means no message is available, so a fallback text with the
                // numeric code is returned and nothing is passed to the release import.
                if (exceptionPointer == IntPtr.Zero)
                {
                    return $"NDivertAcquireError_x64 returned zero response. ErrorCode: {errorCode}";
                }

                // The text is copied into a managed string before the pointer goes back to the
                // native side, because the pointer is not read after release.
                var result = Marshal.PtrToStringAnsi(exceptionPointer);

                // The release call must use the same bitness variant as the acquire that produced
                // the pointer.
                if (Environment.Is64BitProcess)
                {
                    // Hands the pointer back through the x64 release import.
                    NDivertReleaseError_x64(exceptionPointer);
                }
                else
                {
                    // Hands the pointer back through the x86 release import.
                    NDivertReleaseError_x86(exceptionPointer);
                }

                // Returns the managed copy made before the release.
                return result;
            }
            catch (Exception e)
            {
                // Covers load and entry point failures too, returning the code and the exception
                // text instead of throwing.
                return $"Failed to Acquire error message. ErrorCode: {errorCode} Message: {e.Message}";
            }
        }

        /// <summary>
        /// Zero is the only success value. Any other value, including a negative one, raises a
        /// GeneralMessage NDivertException carrying the raw code.
        /// </summary>
        private void ValidateDriverResponseCode(int resultCode)
        {
            // Checks for a nonzero status, which is the only failure condition here.
            if (resultCode != 0)
                throw new NDivertException(resultCode, NDivertExceptionTypes.GeneralMessage);
        }

        /// <summary>
        /// Returns the controller for the driver's service, or null when it is not registered.
        /// </summary>
        private ServiceController GetNDivertServiceController()
        {
            // ServiceController.GetDevices lists only kernel and file system driver services, so a
            // normal Win32 service with the same name would not match.
            var serviceControllers = ServiceController.GetDevices();

            // The name comparison ignores case under the current culture. FirstOrDefault returns
            // null when nothing matches, which callers treat as not installed.
            var ndivertServiceController = serviceControllers.FirstOrDefault(s => s.ServiceName.Equals("NDivert", StringComparison.CurrentCultureIgnoreCase));
            return ndivertServiceController;
        }

        /// <summary>
        /// IntPtr.Zero means no handle is held. AcquireDriver sets the field, and ReleaseDriver and
        /// the service methods reset it to zero. Each NDivertControl instance keeps its own handle.
        /// </summary>
        private IntPtr _driverHandle = IntPtr.Zero;
    }
}
