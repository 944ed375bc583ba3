using System;
using System.Runtime.InteropServices;
using Melranex.Logging;
using Melranex.Logging.Abstractions;

namespace LorbeRel.Infrastructure.Win32Service;

public static class Win32ConsoleExitWaiter
{
    [DllImport("kernel32")]
    static extern bool AllocConsole();

    [DllImport("kernel32.dll", SetLastError = true)]
    static extern bool AttachConsole(uint dwProcessId);

    [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
    static extern bool FreeConsole();

    private enum CtrlType
    {
        CTRL_C_EVENT = 0,
        CTRL_BREAK_EVENT = 1,
        CTRL_CLOSE_EVENT = 2,
        CTRL_LOGOFF_EVENT = 5,
        CTRL_SHUTDOWN_EVENT = 6
    }
    /// <summary>
    /// -1 cast to uint tells AttachConsole to use the parent process's console.
    /// </summary>
    const uint AttachParentProcess = unchecked((uint)-1);
    private delegate bool EventHandler(CtrlType sig);
    /// <summary>
    /// The delegate is kept in a static field so the garbage collector cannot free it while native
    /// code still holds the callback.
    /// </summary>
    static EventHandler? _handler;

    [DllImport("Kernel32")]
    [return: MarshalAs(UnmanagedType.Bool)]
    private static extern bool SetConsoleCtrlHandler(EventHandler? handler, [MarshalAs(UnmanagedType.Bool)] bool add);

    /// <summary>
    /// Returning true marks the signal as handled, so later handlers in the list do not see it.
    /// </summary>
    static bool Handler(CtrlType ctrType)
    {
        _log.Info("Handled console exit command {ctrType}. Invoking exit callback", ctrType);
        // Runs on the thread the system creates for the control signal, not on the thread that
        // registered the handler.
        _callBackAction?.Invoke();
        _log.Info("Service console handler actions completed");
        return true;
    }

    static Action? _callBackAction;
    /// <summary>
    /// The calling process gets attached to the parent console or to a newly created console window, with additional
    /// exit handling before process shutdown. When a new console is created, the method blocks the current thread until
    /// a key is read from it; when an existing console is attached, the method returns right away.
    /// Created console might lead to a broken code style behaviour because of some implicitly called methods that attach 
    /// system internal hooks (Task destructor and others). Use this method only if there are no other option.
    ///
    /// More console methods https://learn.microsoft.com/en-us/windows/console/
    /// </summary>
    /// <param name="callback">Callback to be called when console exit actions are received</param>
    /// <returns>false because Microsoft recommends to always return false from the handler unless it is the intention of the application to override the default behavior for the given control signal. This lets subsequent handlers in the handler list process the control signal. </returns>
    /// https://learn.microsoft.com/en-us/windows/console/setconsolectrlhandler
    public static bool CreateConsoleWindowWithExitCallBack(Action callback)
    {
        // Stored before the handler is registered, so a signal that arrives right away already
        // finds the callback.
        _callBackAction = callback;
        bool createdConsole = false;
        if (!AttachConsole(AttachParentProcess))
        { // nothing to attach -> creating new console
            AllocConsole();
            createdConsole = true;
            _log.Info("Created new service console");
        }
        // += adds another invocation on every call, so calling this method twice runs Handler
        // twice per signal.
        _handler += Handler;
        SetConsoleCtrlHandler(_handler, true);
        if (createdConsole)
        {
            // Only a newly created console blocks here until a key is read, and is released
            // afterwards.
            Console.ReadKey();
            FreeConsole();
        }
        else
        {
            //application already has an existing console window.
            _log.Info("Used existing console process");
        }

        return false;
    }

    private static ILog? _log = LogProvider.GetCurrentClassLogger();
}
