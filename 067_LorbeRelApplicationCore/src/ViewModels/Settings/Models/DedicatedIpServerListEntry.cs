/*
 * Builds a list entry for one dedicated IP server. It shows the server name and chooses the flag
 * icon from the server's country code, the same way country entries do.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class DedicatedIpServerListEntry : ListEntryBase
    {
        public DedicatedIpServerListEntry(DedicatedIpList dedicatedIpList)
        {
            ServerDedicatedIpList = dedicatedIpList;
            Text = dedicatedIpList.ServerName;
            // The flag comes from the server's country code, not from its name, so servers in the
            // same country share a flag.
            var flag = dedicatedIpList.CountryCode.GetValueFromDescription<FlagIconType>();
            LeftFlagIconType = flag;
            ShowLeftIcon = true;
        }
        public DedicatedIpList ServerDedicatedIpList { get; }
    }
}
