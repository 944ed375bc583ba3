/*
 * Declares a contract whose implementers expose a read-only integer Weight property.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface ISequentialAppEvent
{
    int Weight { get; }
}
