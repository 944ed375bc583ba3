/*
 * Contract with one synchronous call installing Telio and its dependencies.
 */
namespace LorbeRel.Core.Interfaces.SelfHealing;

public interface ITelioInstaller
{
    void InstallTelioAndDependencies();
}
