/*
 * Declares a parameterless lookup that returns an update URL as a string.
 */
namespace LorbeRel.Core.Interfaces.Updates
{
    public interface IUpdateUrlResolver
    {
        string Resolve();
    }
}
