namespace LorbeRel.Infrastructure.Network.ConnectivityChecks;

/// <summary>
/// The connectivity check that calls the API's own endpoint.
/// </summary>
public interface IMelranexEndpointCheck : IConnectivityCheck
{
}
