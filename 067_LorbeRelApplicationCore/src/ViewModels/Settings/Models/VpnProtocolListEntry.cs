/*
 * Builds a list entry for one connection protocol. The translated text is set at construction, and
 * a callback registered with the translation provider recomputes it on each language change.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class VpnProtocolListEntry : ListEntryBase
    {
        public VpnProtocolListEntry(
            ConnectionProtocol connectionProtocol,
            ITranslationProvider translationProvider)
        {
            ConnectionProtocol = connectionProtocol;
            Text = connectionProtocol.GetTranslation();
            // The callback captures this entry and the protocol and reassigns Text, so the
            // displayed label follows the current language.
            translationProvider.ExecuteOnLanguageChanged(() => Text = connectionProtocol.GetTranslation());
        }

        public ConnectionProtocol ConnectionProtocol { get; }
    }
}
