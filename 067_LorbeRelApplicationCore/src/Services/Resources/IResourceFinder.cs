/*
 * Reports whether a resource with the given name exists.
 */
namespace LorbeRel.Application.Core.Services.Resources;

public interface IResourceFinder
{
    bool ResourceExists(string name);
}
