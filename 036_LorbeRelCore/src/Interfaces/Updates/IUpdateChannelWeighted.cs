namespace LorbeRel.Core.Interfaces.Updates;

/// <summary>
/// Update channel picked at random by weight; the persisted channel asks it once.
/// </summary>
public interface IUpdateChannelWeighted : IUpdateChannel
{
}
