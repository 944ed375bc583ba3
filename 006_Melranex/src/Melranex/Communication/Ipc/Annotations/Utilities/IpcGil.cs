using System;

namespace Melranex.Communication.Ipc.Annotations.Utilities
{
    /// <summary>
    /// The one lock the IPC library takes around its shared tables.
    /// </summary>
    public static class IpcGil
    {
        private static readonly object Lock = new object();

        public static void Run(Action action)
        {
            lock (Lock)
            {
                action();
            }
        }

        public static T Get<T>(Func<T> func)
        {
            lock (Lock)
            {
                return func();
            }
        }
    }
}
