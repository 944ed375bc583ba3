/*
 * Top-level group for connecting to the fastest server overall. It shares its translated name,
 * "fastest" icon and id with the fastest-server entries of categories and countries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Application.Core.Services.Settings;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using GetAutoConnectTargetQuery = LorbeRel.Application.Core.Services.Settings.GetAutoConnectTargetQuery;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectQuickConnectGroup : AutoConnectGroup
    {
        public AutoConnectQuickConnectGroup()
            : base(
                AutoConnectTarget.FastestServer.GetTranslatedDescription(),
                "fastest",
                AutoConnectTarget.FastestServer.ToString())
        {
        }

        public override async Task<IEnumerable<AutoConnectGroupItem>> GetItems()
        {
            // The only entry repeats the group's name and id, so the group and its entry carry the
            // same id.
            return new List<AutoConnectGroupItem> { new AutoConnectQuickConnectItem(Name, AutoConnectGroupId) };
        }
    }
}
