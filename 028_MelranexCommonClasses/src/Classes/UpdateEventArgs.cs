using System;

namespace Melranex.Common.Classes
{
    /// <summary>
    /// A handler sets InstallUpdate to answer the raiser, which reads it after the event returns.
    /// </summary>
    public class UpdateEventArgs : EventArgs
    {
        public UpdateEventArgs(UpdateInfo updateInfo, bool installUpdate)
        {
            UpdateInfo = updateInfo;
            InstallUpdate = installUpdate;
        }

        public UpdateInfo UpdateInfo { get; }
        public bool InstallUpdate { get; set; }
    }
}
