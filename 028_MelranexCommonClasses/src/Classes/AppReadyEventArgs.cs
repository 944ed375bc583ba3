using System;

namespace Melranex.Common.Classes
{
    /// <summary>
    /// Raised by a hosted application once it has started.
    /// </summary>
    public class AppReadyEventArgs : EventArgs
    {
    }
}
