// Stand-in for the service's Windows console exit waiter (AllocConsole/SetConsoleCtrlHandler, Windows only):
// waits for a key, Ctrl+C or SIGTERM, then runs the exit callback.
using System.Runtime.InteropServices;

namespace ThreatProtectionService.Infrastructure.Windows
{
    public static class Win32ConsoleExitWaiter
    {
        public static bool CreateConsoleWindowWithExitCallBack(Action callback)
        {
            using var exit = new ManualResetEventSlim();
            using var term = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; exit.Set(); });
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; exit.Set(); };
            if (!Console.IsInputRedirected)
            {
                new Thread(() => { Console.ReadKey(true); exit.Set(); }) { IsBackground = true }.Start();
            }
            exit.Wait();
            callback();
            return false;
        }
    }
}
