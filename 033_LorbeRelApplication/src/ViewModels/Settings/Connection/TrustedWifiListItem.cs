/*
 * List entry for one trusted Wi-Fi network, whose SSID starts as the displayed text. It carries a
 * close-icon button whose tooltip is the localized remove-Wi-Fi text.
 */
using System.Windows.Controls;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    public class TrustedWifiListItem : ListEntryWithButton
    {
        private string _ssid;

        public string SSID
        {
            get => _ssid;
            set
            {
                // Ordinal comparison, so a difference only in letter case still counts as a change
                // and notifies.
                if (string.Equals(_ssid, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _ssid = value;
                NotifyOfPropertyChange(nameof(SSID));
            }
        }

        public TrustedWifiListItem(string text) : base(text)
        {
            // Set through the property so a change notification is raised for SSID.
            SSID = text;
            Button = new IconButton
            {
                IconType = IconTypes.Close
            };
            Button.ToolTip = TranslationKeys.RemoveWifi.GetValue();
        }
    }
}
