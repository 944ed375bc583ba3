/*
 * Gives the process a console and runs a callback when that console receives a control event such
 * as Ctrl+C, close, logoff or shutdown. It first tries to attach to the parent process's console
 * and allocates a new one only if that fails. In the allocated case the method then blocks on a
 * key press and frees the console. The callback is held in static state, so the most recent call's
 * callback is the one invoked.
 */
using System;
using System.Runtime.InteropServices;
using LorbeRel.Core.Abstract.Log.Logging;

namespace LorbeRel.Infrastructure.Windows.Win32Service
{
    public static class Win32ConsoleExitWaiter
    {
        private static ILog _log = LogProvider.GetCurrentClassLogger();
        /// <summary>
        /// Kept in a static field so the delegate handed to the native SetConsoleCtrlHandler stays
        /// referenced and is not garbage-collected while Windows can still call it.
        /// </summary>
        private static EventHandler _handler;
        private static Action _callBackAction;

        // Specifies to attach to the console of the parent process
        private const uint AttachParentProcess = 0xFFFFFFFF;

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool AttachConsole(uint dwProcessId);

        [DllImport("kernel32")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll", SetLastError = true, ExactSpelling = true)]
        private static extern bool FreeConsole();

        [DllImport("Kernel32")]
        private static extern bool SetConsoleCtrlHandler(EventHandler handler, bool add);

        private static bool Handler(CtrlType ctrType)
        {
            _log.Info($"Handled console exit command {ctrType}. Invoking exit callback");
            _callBackAction?.Invoke();
            _log.Info("Service console handler actions completed");
            // Returning true reports the event as handled, so handlers registered before this one
            // are not called for it.
            return true;
        }

        /// <summary>
        /// Create new console window with control hanler for detecting the closing of the console window.
        /// </summary>
        public static bool CreateConsoleWindowWithExitCallBack(Action callback)
        {
            _callBackAction = callback;
            var isConsoleCreator = false;
            
            // AttachConsole fails when there is no parent console or the process already has one.
            // In that case a new console is allocated and this call owns it.
            if (!AttachConsole(AttachParentProcess))
            {
                AllocConsole();
                isConsoleCreator = true;
                _log.Info("Created new service console");
            }

            _handler += Handler;
            SetConsoleCtrlHandler(_handler, true);

            if (isConsoleCreator)
            {
                // Blocks the caller until a key is pressed in the new console; only after that is
                // the console freed.
                Console.ReadKey();
                FreeConsole();
            }
            else
            {
                _log.Info("Used existing console process");
            }

            // Returns false in both branches, whether the console was attached or created.
            return false;
        }

        private delegate bool EventHandler(CtrlType sig);

        private enum CtrlType
        {
            CTRL_C_EVENT = 0,
            CTRL_BREAK_EVENT = 1,
            CTRL_CLOSE_EVENT = 2,
            CTRL_LOGOFF_EVENT = 5,
            CTRL_SHUTDOWN_EVENT = 6
        }
    }
}
