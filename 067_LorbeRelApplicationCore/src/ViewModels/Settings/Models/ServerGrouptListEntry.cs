/*
 * Builds a list entry for one server group. The display text comes from LocalizableEnumListEntry,
 * and the ServerGroup value is exposed for whoever reads the selection.
 */
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class ServerGrouptListEntry : LocalizableEnumListEntry
        {
            public ServerGrouptListEntry(
            ServerGroup serverGroup,
            ITranslationProvider translationProvider) :
            base(translationProvider, serverGroup)
            {
            ServerGroup = serverGroup;
            }

        public ServerGroup ServerGroup { get; }
    }
}
