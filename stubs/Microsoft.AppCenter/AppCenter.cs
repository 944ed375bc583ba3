// Stand-in for Microsoft.AppCenter and Microsoft.AppCenter.Analytics (a remote analytics service, not
// served here): only the members the project calls. Nothing is sent anywhere.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Whether events are tracked at all.</summary>
        public static bool Enabled { get; private set; } = true;

        public static Task SetEnabledAsync(bool enabled)
        {
            Enabled = enabled;
            return Task.CompletedTask;
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        /// <summary>Drops the event: there is no analytics service to send it to.</summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
        }
    }
}
