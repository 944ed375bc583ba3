namespace LorbeRel.Core.Interfaces.Servers;

/// <summary>
/// A server category (P2P, Double VPN, ...) as a group of the countries that serve it.
/// </summary>
public interface ICategoryServerGroup : IServerGroup
{
}
