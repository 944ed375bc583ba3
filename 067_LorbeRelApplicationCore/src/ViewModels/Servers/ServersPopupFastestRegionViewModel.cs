/*
 * Popup region row for the fastest servers. It is labelled with the translated fastest-server
 * text, has the id "fastest" and is left out of item counts.
 */
using System.Collections.Generic;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class ServersPopupFastestRegionViewModel : ServersPopupRegionRowViewModel
    {
        public ServersPopupFastestRegionViewModel(IEnumerable<ServersPopupRowViewModel> servers)
            : base(servers, TranslationKeys.VpnServer_FastestServer.GetValue(), "fastest")
        {
        }

        public override bool IsCountable { get => false;}
    }
}
