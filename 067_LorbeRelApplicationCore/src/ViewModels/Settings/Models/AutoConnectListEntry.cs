/*
 * Pairs an AutoConnectType with its translated text, computed once in the constructor. Unlike
 * VpnProtocolListEntry, the text is not refreshed when the language changes.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class AutoConnectListEntry : ListEntryBase
    {
        public AutoConnectListEntry(AutoConnectType autoConnectType)
        {
            AutoConnectType = autoConnectType;
            Text = autoConnectType.GetTranslation();
        }

        public AutoConnectType AutoConnectType { get; }
    }
}
