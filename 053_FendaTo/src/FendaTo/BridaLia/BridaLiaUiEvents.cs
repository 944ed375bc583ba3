/*
 * Reports notification and UI item events to the native telemetry library. Each public method
 * converts the app's enum to its native counterpart with one of two private Convert overloads. It
 * then calls the matching moosebridaliacsharp send function and parses the returned code with
 * AnalyticsResultHelper. An unmapped enum value throws ArgumentOutOfRangeException before any
 * native call. Nothing here catches it, so the caller receives the exception rather than a result
 * code.
 */
using FendaTo.Core.Enums;
using FendaTo.BridaLia.Enums;
using BridaLiaAnalyticsResult = FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Internal;
using System;

namespace FendaTo.BridaLia
{
    public class BridaLiaUiEvents : IBridaLiaUiEvents
    {
        /// <summary>
        /// Hidden is sent as the native close event, Opened as open, and Showed as show.
        /// </summary>
        public BridaLiaAnalyticsResult NotificationHidden(
            PopupType type, string itemName, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_notifications_close(
                Convert(type), itemName, itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult NotificationOpened(
            PopupType type, string itemName, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_notifications_open(
                Convert(type), itemName, itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult NotificationShowed(
            PopupType type, string itemName, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_notifications_show(
                Convert(type), itemName, itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        /// <summary>
        /// The item methods share one argument order: fromReference, item name, converted item
        /// type, then item value.
        /// </summary>
        public BridaLiaAnalyticsResult ItemClicked(
            string fromReference, string itemName, UIItemType itemType, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_uiItems_click(
                    fromReference, itemName, Convert(itemType), itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult ItemHovered(string fromReference,
            string itemName, UIItemType itemType, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_uiItems_hover(
               fromReference, itemName, Convert(itemType), itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult ItemShown(
            string fromReference, string itemName, UIItemType itemType, string itemValue)
        {
            var result = moosebridaliacsharp.bridalia_send_userInterface_uiItems_show(
               fromReference, itemName, Convert(itemType), itemValue);

            return AnalyticsResultHelper.ParseResult(result);
        }

        /// <summary>
        /// A one-to-one mapping of nine UIItemType values. For example, UIItemType.Slider becomes
        /// BridaliaUserInterfaceItemTypeSlider. A UIItemType value added later needs a case here,
        /// or every event using it throws.
        /// </summary>
        private BridaliaUserInterfaceItemType Convert(UIItemType type)
        {
            switch (type)
            {
                case UIItemType.Button:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeButton;
                case UIItemType.CheckBox:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeCheckBox;
                case UIItemType.RadioButton:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeRadioButton;
                case UIItemType.Switch:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeSwitch;
                case UIItemType.Slider:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeSlider;
                case UIItemType.TextBox:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeTextBox;
                case UIItemType.Dropdown:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeDropdown;
                case UIItemType.TabOrScreen:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeTabOrScreen;
                case UIItemType.Hyperlink:
                    return BridaliaUserInterfaceItemType.BridaliaUserInterfaceItemTypeHyperlink;
                // This also catches integers cast to UIItemType that match no named member.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Only InApp and Push have native categories. Any other PopupType throws here, before the
        /// notification is sent.
        /// </summary>
        private BridaliaNotificationCategory Convert(PopupType type)
        {
            switch (type)
            {
                case PopupType.InApp:
                    return BridaliaNotificationCategory.BridaliaNotificationCategoryInApp;
                case PopupType.Push:
                    return BridaliaNotificationCategory.BridaliaNotificationCategoryPush;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
