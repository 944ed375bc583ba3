/*
 * Contract exposing a read-only flag that tells whether an item counts.
 */
namespace LorbeRel.Application.ViewModels.Servers
{
    public interface ICountableItem
    {
        bool IsCountable { get; }

    }
}
