/*
 * Builds a list entry for one split tunneling mode. The localized text comes from
 * LocalizableEnumListEntry, and the SplitTunnelingMode value is kept so the selected mode can be
 * read back.
 */
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Models.SplitTunneling;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class SplitTunnelingModeListEntry : LocalizableEnumListEntry
    {
        public SplitTunnelingModeListEntry(
            SplitTunnelingMode splitTunnelingMode,
            ITranslationProvider translationProvider) :
            base(translationProvider, splitTunnelingMode)
        {
            SplitTunnelingMode = splitTunnelingMode;
        }

        public SplitTunnelingMode SplitTunnelingMode { get; }
    }
}
