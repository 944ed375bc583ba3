/*
 * Asynchronously installs Telio together with its dependencies.
 */
namespace LorbeRel.Core.Interfaces.SelfHealing;

public interface ITunnelDllManager
{
    Task InstallTelioAndDependencies();
}
