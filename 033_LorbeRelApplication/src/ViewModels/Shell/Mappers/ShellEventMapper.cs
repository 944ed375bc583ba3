/*
 * Mapperly generates the bodies of these partial methods. They convert the shell-abstraction
 * ShowShell, CloseTray and FocusApp messages into their core tray and shell counterparts by
 * matching members.
 */
using Riok.Mapperly.Abstractions;
using CoreShellMessages = LorbeRel.Core.Messages.Shell;
using CoreTrayMessages = LorbeRel.Core.Messages.Tray;
using ShellMessages = BrareVan.LorbeRel.Shell.Abstractions.Messages;

namespace LorbeRel.Application.ViewModels.Shell.Mappers;

[Mapper]
internal static partial class ShellEventMapper
{
    private static partial CoreTrayMessages.ShowShell MapShowShell(ShellMessages.ShowShell message);
    private static partial CoreTrayMessages.CloseTray MapCloseTray(ShellMessages.CloseTray message);
    private static partial CoreShellMessages.FocusApp MapFocusApp(ShellMessages.FocusApp message);
}
