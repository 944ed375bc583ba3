/*
 * Represents the fastest-server entry inside a category's or country's item list. It shows the
 * translated fastest-server description and the "fastest" icon, and records which group it belongs
 * to.
 */
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings.AutoConnect
{
    public class AutoConnectBestServerItem : AutoConnectGroupItem
    {
        public AutoConnectBestServerItem(string groupName, string groupId)
            : base(AutoConnectTarget.FastestServer.GetTranslatedDescription(), "fastest", AutoConnectTarget.FastestServer.ToString())
        {
            GroupName = groupName;
            GroupId = groupId;
        }

        public string GroupName { get; }
        public string GroupId { get; }
    }
}
