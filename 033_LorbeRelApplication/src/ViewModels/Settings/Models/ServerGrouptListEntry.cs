/*
 * Localized list row for a server group: it shows a left icon chosen by ToIconType and keeps the
 * ServerGroup so the selection can be read back.
 */
using LorbeRel.Application.Localization.Controls;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public class ServerGrouptListEntry : LocalizableEnumListEntry
{
    public ServerGrouptListEntry(ServerGroup serverGroup, ITranslationProvider translationProvider)
        : base(translationProvider, serverGroup)
    {
        ServerGroup = serverGroup;
        ShowLeftIcon = true;
        LeftIconType = serverGroup.ToIconType();
    }

    public ServerGroup ServerGroup { get; }
}
