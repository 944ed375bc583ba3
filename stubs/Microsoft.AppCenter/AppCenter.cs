// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (a remote
// analytics service, not served here): only the members the project calls. Nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>Whether events are tracked at all.</summary>
        public static bool Enabled { get; private set; } = true;

        /// <summary>Whether the SDK was configured with an app secret; nothing here configures it.</summary>
        public static bool Configured { get; private set; }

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

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>Drops the error: there is no crash service to send it to.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
        }
    }

    /// <summary>A file attached to an error report.</summary>
    public class ErrorAttachmentLog
    {
        public string ContentType { get; set; }

        public byte[] Data { get; set; }

        public string FileName { get; set; }

        /// <summary>A UTF-8 text attachment; null text gives no attachment, as the SDK does.</summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
        {
            if (text == null)
            {
                return null;
            }

            return new ErrorAttachmentLog { ContentType = "text/plain", Data = Encoding.UTF8.GetBytes(text), FileName = fileName };
        }
    }
}
