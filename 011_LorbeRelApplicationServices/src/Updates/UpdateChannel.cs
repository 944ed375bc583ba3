/*
 * Fixed update channel that returns the name given to its constructor; WeightedRandomChannel wraps
 * each candidate channel in one.
 */
using LorbeRel.Core.Interfaces.Updates;

namespace LorbeRel.Application.Services.Updates;

public class UpdateChannel : IUpdateChannel
{
    private readonly string _name;

    public UpdateChannel(string name)
    {
        _name = name;
    }

    public string Name()
    {
        return _name;
    }
}
