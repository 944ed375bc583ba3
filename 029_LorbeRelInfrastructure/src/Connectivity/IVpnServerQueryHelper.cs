/*
 * Contract for rewriting a VpnServerQuery in place through ref, switching between dedicated-IP and
 * standard queries depending on expiry. Each method returns a bool.
 */
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Infrastructure.Connectivity;

public interface IVpnServerQueryHelper
{
    public bool ChangeIntoNonExpiredDedicatedIpQuery(ref VpnServerQuery query);
    
    public bool ChangeIntoStandardIfDedicatedIpExpired(ref VpnServerQuery query);
    
    public bool ChangeIntoStandardIfDedicatedServerExpired(ref VpnServerQuery query);    
}
