namespace LorbeRel.Core.Interfaces.Startup;

public interface ISequentialStartupStep : IStartupStep
{
    /// <summary>
    /// Weight is presumably used to order the sequential steps.
    /// </summary>
    int Weight { get; }
}
