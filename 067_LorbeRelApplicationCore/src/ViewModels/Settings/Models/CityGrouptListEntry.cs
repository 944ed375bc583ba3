/*
 * Wraps one auto-connect server group as a settings list entry, labelled with the group's name and
 * shown with a location pin icon on the left.
 */
using System.Diagnostics;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.ViewModels.Common;
using LorbeRel.Application.Core.ViewModels.Settings.AutoConnect;

namespace LorbeRel.Application.Core.ViewModels.Settings.Models
{
    public class CityGrouptListEntry : ListEntryBase
    {
        public CityGrouptListEntry(AutoConnectGroupItem serverGroup)
        {
            // The assert runs only in debug builds, so a release build accepts a group with
            // several cities or none.
            Debug.Assert(serverGroup.Cities.Count == 1, "City group should contain only one city.");

            ServerGroup = serverGroup;

            Text = serverGroup.Name;
            ShowLeftIcon = true;
            LeftIconType = IconTypes.AtlasBold_Location_Pin_Placeholder;
        }
        
        public AutoConnectGroupItem ServerGroup { get; }
    }
}
