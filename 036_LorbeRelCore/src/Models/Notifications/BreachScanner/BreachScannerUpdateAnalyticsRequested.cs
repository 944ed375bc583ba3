using MediatR;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.BreachScanner
{
    /// <summary> Request to update UI or "our" analytics when N-Pass is installed or BreachScanner is turned off.</summary>
    public sealed class BreachScannerUpdateAnalyticsRequested
        : IAnalyticsEvent, IEvent, INotification
    {
        /// <summary>Is the feature is enabled in settings.</summary>
        public bool Enabled { get; }

        public int LeakCount { get; }

        /// <summary>Is N-Pass installed.</summary>
        public bool IsRalreRaInstalled { get; }

        /// <summary>
        /// LeakCount is kept as given and later reported unchanged as the analytics Value.
        /// </summary>
        public BreachScannerUpdateAnalyticsRequested(bool enabled, int leakCount, bool isRalreRaInstalled)
        {
            Enabled = enabled;
            LeakCount = leakCount;
            IsRalreRaInstalled = isRalreRaInstalled;
        }

        /// <summary>
        /// Always empty, so this event never reports where it was raised from.
        /// </summary>
        public string FromReference => string.Empty;

        /// <summary>
        /// The installed flag alone picks between exactly two item names; any other state maps to
        /// the "without" name.
        /// </summary>
        public string ItemName => IsRalreRaInstalled ? "DWM_screenwithRalreRa" : "DWM_screenwithoutRalreRa";

        /// <summary>
        /// Boxes the int leak count, so consumers receive an object rather than an int.
        /// </summary>
        public object Value => LeakCount;

        public UIAnalyticItemType AnalyticsItemType => UIAnalyticItemType.TabOrScreenShown; 
    }
}
