/*
 * Startup step contract that adds a read-only integer Weight to IAppEvent.
 */
namespace LorbeRel.Core.Interfaces.Startup;

public interface ISequentialStartupStep : IAppEvent
{
    int Weight { get; }
}
