/*
 * An empty event class with no data; receivers act on its type alone.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Updates;

public sealed class UpdateWasFound : IBaseEvent
{
}
