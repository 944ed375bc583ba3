/*
 * Produces a URL string through GetNewUrl.
 */
namespace LorbeRel.Core.Interfaces.Resiliency
{
    public interface IUrlGenerator
    {
        string GetNewUrl();
    }
}
