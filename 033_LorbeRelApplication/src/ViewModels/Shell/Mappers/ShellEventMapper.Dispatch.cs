using System;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using ShellMessages = BrareVan.LorbeRel.Shell.Abstractions.Messages;

namespace LorbeRel.Application.ViewModels.Shell.Mappers;

internal static partial class ShellEventMapper
{
    /// <summary>
    /// The contract event for a shell abstraction event, chosen by its type.
    /// </summary>
    public static IBaseEvent MapToShellEvent(IShellEvent message) => message switch
    {
        ShellMessages.ShowShell showShell => MapShowShell(showShell),
        ShellMessages.CloseTray closeTray => MapCloseTray(closeTray),
        ShellMessages.FocusApp focusApp => MapFocusApp(focusApp),
        _ => throw new ArgumentOutOfRangeException(nameof(message), message.GetType().Name, "No contract event for this shell event")
    };
}
