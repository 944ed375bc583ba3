/*
 * Shell event with no data, named for focusing the app.
 */
namespace BrareVan.LorbeRel.Shell.Abstractions.Messages;

public sealed class FocusApp : IShellEvent
{
}
