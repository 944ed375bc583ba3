/*
 * City server group exposing its country code and name, id and virtual flag.
 */
namespace LorbeRel.Core.Interfaces.Servers;

public interface ICityServerGroup : IServerGroup
{
    string CountryCode { get; }
    string CountryName { get; }
    int Id { get; }
    bool IsVirtualServer { get; }
}
