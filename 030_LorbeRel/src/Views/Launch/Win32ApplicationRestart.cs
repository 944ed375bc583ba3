using System.Runtime.InteropServices;

namespace LorbeRel.Views.Launch
{
    /// <summary>
    /// Registers the running app with Windows for restart, so Windows starts it again after a
    /// crash, a hang, an update or a reboot that closed it (Windows only).
    /// </summary>
    public static class Win32ApplicationRestart
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterApplicationRestart(string commandLineArgs, int flags);

        /// <summary>
        /// Restarts without arguments and in every case (no restriction flags). The returned
        /// HRESULT is not checked: a failed registration only means no automatic restart.
        /// </summary>
        public static void RegisterApplicationForRestart()
        {
            RegisterApplicationRestart(null, 0);
        }
    }
}
