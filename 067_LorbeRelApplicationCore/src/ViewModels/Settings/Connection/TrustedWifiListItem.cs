namespace LorbeRel.Application.Core.ViewModels.Settings.Connection
{
    using LorbeRel.Application.Core.Extensions;
    using LorbeRel.Application.Core.ViewModels.Common.Lists;
    using LorbeRel.Resources;
    using Melranex.UI.Controls.Controls.Buttons;
    using Melranex.UI.Controls.Controls.Icons;

    /// <summary>
    /// Extended list item for trusted wifi list.
    /// </summary>
    public class TrustedWifiListItem : ListEntryWithButton
    {
        private string _ssID;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrustedWifiListItem"/> class.
        /// </summary>
        /// <param name="text">Text of the list item.</param>
        public TrustedWifiListItem(string text)
            : base(text)
        {
            // SSID starts out equal to the displayed text, and the delete handler matches networks
            // by SSID.
            SSID = text;
            Button = new IconButton
            {
                IconType = IconTypes.Delete,
            };
            // The tooltip is resolved once at creation, so an open list keeps the old language
            // until its items are rebuilt.
            Button.ToolTip = TranslationKeys.RemoveTrustedWifi.GetValue();
        }

        /// <summary>
        /// Gets or sets SSID name.
        /// </summary>
        public string SSID
        {
            get => _ssID;
            set => Set(ref _ssID, value);
        }
    }
}
