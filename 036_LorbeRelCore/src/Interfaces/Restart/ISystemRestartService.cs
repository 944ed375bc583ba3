/*
 * Declares one call that restarts the system.
 */
namespace LorbeRel.Core.Interfaces.Restart
{
    public interface ISystemRestartService
    {
        void Restart();
    }
}
