/*
 * Declares a provider that returns the DCO driver path as a string.
 */
namespace LorbeRel.Infrastructure.OpenVpnAdapters
{
    public interface IDcoDriverPathProvider
    {
        string GetDcoDriverPath();
    }
}
