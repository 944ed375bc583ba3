/*
 * Returns a driver path as a string, synchronously.
 */
namespace LorbeRel.Core.Interfaces.Dco;

public interface IDcoDriverPathProvider
{
    string GetDcoDriverPath();
}
