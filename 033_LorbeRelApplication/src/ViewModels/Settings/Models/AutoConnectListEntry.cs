/*
 * Pairs an AutoConnectType with its translated display text for settings lists; the text is set
 * once, in the constructor.
 */
using LorbeRel.Application.ViewModels.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Models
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
