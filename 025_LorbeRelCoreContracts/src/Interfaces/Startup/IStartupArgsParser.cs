/*
 * Parses raw command-line strings into a result type the caller chooses.
 */
namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IStartupArgsParser
{
    T Parse<T>(params string[] args);
}
