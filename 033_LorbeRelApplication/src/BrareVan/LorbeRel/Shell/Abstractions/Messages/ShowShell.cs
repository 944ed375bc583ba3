/*
 * Shell event with no data, named for showing the shell.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Messages;

public sealed class ShowShell : IShellEvent
{
}
