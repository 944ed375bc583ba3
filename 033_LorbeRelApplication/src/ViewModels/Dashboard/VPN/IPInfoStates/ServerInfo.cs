/*
 * Plain data for the server IP panel. Standard connections fill Flag and category or Meshnet ones
 * fill Icon; the two booleans record which kind it is.
 */
using Melranex.UI.Controls.Controls.Icons;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN.IPInfoStates
{
    public class ServerInfo
    {
        public bool IsStandardConnection { get; set; }
        public bool IsMeshnetConnection { get; set; }
        public FlagIconType Flag { get; set; }
        public IconTypes Icon { get; set; }
        public string ServerName { get; set; }
        public string ConnectionTitle { get; set; }
    }
}
