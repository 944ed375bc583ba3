namespace LorbeRel.Core.Interfaces.Application;

public interface IStartable
{
    /// <summary>
    /// Called once when the container starts, in registration order.
    /// </summary>
    void Start();
}
