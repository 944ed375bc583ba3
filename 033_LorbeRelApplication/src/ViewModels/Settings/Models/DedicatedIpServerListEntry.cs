/*
 * Wraps a dedicated IP list as a list entry with a country flag on the left. The one-argument
 * constructor uses the server name as text.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class DedicatedIpServerListEntry : ListEntryBase
{
    public DedicatedIpServerListEntry(DedicatedIpList dedicatedIpList)
        : this(dedicatedIpList, dedicatedIpList.ServerName)
    {
    }

    public DedicatedIpServerListEntry(DedicatedIpList dedicatedIpList, string displayName)
    {
        ServerDedicatedIpList = dedicatedIpList;
        Text = displayName;

        // The flag is found by matching CountryCode against the FlagType descriptions. It is then
        // shown through LeftFlagIconType and ShowLeftIcon.
        var flagType = dedicatedIpList.CountryCode.GetValueFromDescription<Melranex.UI.Controls.Controls.Icons.FlagType>();
        LeftFlagIconType = flagType;
        ShowLeftIcon = true;
    }

    public DedicatedIpList ServerDedicatedIpList { get; }
}
