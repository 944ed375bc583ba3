/*
 * List row for a trusted Wi-Fi name. The same text serves as label and SSID, and a cross icon
 * button carries the translated remove tooltip, read once when the row is built.
 */
using System;
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class TrustedWifiListItem : ListEntryWithButton
{
    private string _ssid;

    public TrustedWifiListItem(string text)
        : base(text)
    {
        SSID = text;
        Button = new IconButton
        {
            IconType = IconTypes.FontIconCross,
        };
        Button.ToolTip = TranslationKeys.TrustedWifiRemove.GetEnumValue();
    }

    public string SSID
    {
        get => _ssid;
        set
        {
            // Ordinal comparison is case-sensitive, so changing "Home" to "home" counts as a
            // change and raises the notification.
            if (string.Equals(_ssid, value, StringComparison.Ordinal))
            {
                return;
            }

            _ssid = value;
            NotifyOfPropertyChange(nameof(SSID));
        }
    }
}
