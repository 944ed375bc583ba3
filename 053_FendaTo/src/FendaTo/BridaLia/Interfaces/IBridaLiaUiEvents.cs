/*
 * Declares UI analytics events: three notification events keyed by PopupType and three item events
 * keyed by a source reference and UIItemType. Each event carries an item name and value and
 * returns a result.
 */
using FendaTo.Core.Enums;
using FendaTo.BridaLia.Enums;
using BridaLiaAnalyticsResult = FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaUiEvents
    {
        BridaLiaAnalyticsResult NotificationHidden(PopupType type, string itemName, string itemValue);
        BridaLiaAnalyticsResult NotificationOpened(PopupType type, string itemName, string itemValue);
        BridaLiaAnalyticsResult NotificationShowed(PopupType type, string itemName, string itemValue);
        BridaLiaAnalyticsResult ItemClicked(string fromReference, string itemName, UIItemType itemType, string itemValue);
        BridaLiaAnalyticsResult ItemHovered(string fromReference, string itemName, UIItemType itemType, string itemValue);
        BridaLiaAnalyticsResult ItemShown(string fromReference, string itemName, UIItemType itemType, string itemValue);
    }
}
