using FendaTo.Core.Enums;
using BridaLiaAnalyticsResult = FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult;

namespace FendaTo.BridaLia.Interfaces
{
    /// <summary>
    /// The call shapes older view models use: named id/label/type/value, or no item value
    /// (sent as an empty value, as the other callers pass it).
    /// </summary>
    public static class BridaLiaUiEventsExtensions
    {
        public static BridaLiaAnalyticsResult ItemClicked(this IBridaLiaUiEvents uiEvents, string id, string label, UIItemType type, string value) =>
            uiEvents.ItemClicked(fromReference: id, itemName: label, itemType: type, itemValue: value);

        public static BridaLiaAnalyticsResult ItemShown(this IBridaLiaUiEvents uiEvents, string id, string label, UIItemType type, string value) =>
            uiEvents.ItemShown(fromReference: id, itemName: label, itemType: type, itemValue: value);

        public static BridaLiaAnalyticsResult ItemClicked(this IBridaLiaUiEvents uiEvents, string fromReference, string itemName, UIItemType itemType) =>
            uiEvents.ItemClicked(fromReference, itemName, itemType, string.Empty);

        public static BridaLiaAnalyticsResult ItemShown(this IBridaLiaUiEvents uiEvents, string fromReference, string itemName, UIItemType itemType) =>
            uiEvents.ItemShown(fromReference, itemName, itemType, string.Empty);
    }
}
