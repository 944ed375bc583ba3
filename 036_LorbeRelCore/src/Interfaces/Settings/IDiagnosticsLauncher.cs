/*
 * Declares one call, Start, that launches diagnostics.
 */
namespace LorbeRel.Core.Interfaces.Settings
{
    public interface IDiagnosticsLauncher
    {
        void Start();
    }
}
