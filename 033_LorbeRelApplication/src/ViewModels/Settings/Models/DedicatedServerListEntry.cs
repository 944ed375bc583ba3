/*
 * List row wrapping a dedicated server. Its label is the server name, or empty text when the name
 * is null, and it shows a flag icon taken from the location's country code.
 */
using LorbeRel.Application.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Localization.Controls;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class DedicatedServerListEntry : ListEntryBase
{
    public DedicatedServerListEntry(DedicatedServer server)
        : this(server, server.Name ?? string.Empty)
    {
    }

    public DedicatedServerListEntry(DedicatedServer server, string displayName)
    {
        Server = server;
        Text = displayName;
        var countryCode = server.Location?.Country.Code;
        // With no location or country code, the flag type stays unset, but ShowLeftIcon is still
        // turned on.
        if (countryCode is not null)
        {
            LeftFlagIconType = countryCode.GetValueFromDescription<FlagType>();
        }

        ShowLeftIcon = true;
    }

    public DedicatedServer Server { get; }
}
