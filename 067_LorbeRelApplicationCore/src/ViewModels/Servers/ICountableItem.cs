/*
 * Flags whether an item is included when items are counted.
 */
namespace LorbeRel.Application.Core.ViewModels.Servers;

public interface ICountableItem
{
    bool IsCountable { get; }
}
