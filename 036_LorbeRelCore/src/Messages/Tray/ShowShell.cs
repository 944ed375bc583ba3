/*
 * Empty in-process event with no payload; only its type carries meaning.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Messages.Tray;

public sealed class ShowShell : IBaseEvent
{
}
