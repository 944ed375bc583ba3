/*
 * Returns the update channel's name from a single call.
 */
namespace LorbeRel.Core.Interfaces.Updates;

public interface IUpdateChannel
{
    string Name();
}
