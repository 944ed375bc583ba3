using System;

namespace Melranex.Common.Classes
{
    /// <summary>
    /// Raised by a hosted application to ask its host for an update check.
    /// </summary>
    public class CheckForUpdatesEventArgs : EventArgs
    {
    }
}
