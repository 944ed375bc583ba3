/*
 * Country server group with an added GroupName string.
 */
namespace LorbeRel.Core.Interfaces.Servers;

public interface ICategoryCountryGroup : ICountryServerGroup, IServerGroup
{
    string GroupName { get; }
}
