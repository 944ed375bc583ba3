namespace LorbeRel.Core.Interfaces.Updates;

/// <summary>
/// An update channel picked at random by weight.
/// </summary>
public interface IUpdateChannelWeighted : IUpdateChannel
{
}
