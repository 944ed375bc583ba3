/*
 * Names the Windows Filtering Platform provider and twelve sublayer keys, one per layer, traffic
 * direction and IP version, with separate discard sublayers for the inbound and outbound transport
 * layers.
 */
using System;

namespace Liberation.Network.Firewall.WFP
{
  internal interface IWFPIdentifiers
  {
    public String ProviderName { get; }
    public Guid ProviderKey { get; }
  
    public Guid SUBLAYER_ALE_AUTH_CONNECT_V4 { get; }
  
    public Guid SUBLAYER_ALE_AUTH_CONNECT_V6 { get; }
  
    public Guid SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4 { get; }
  
    public Guid SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6 { get; }
  
    public Guid SUBLAYER_INBOUND_TRANSPORT_V4 { get; }
  
    public Guid SUBLAYER_INBOUND_TRANSPORT_V6 { get; }
  
    public Guid SUBLAYER_OUTBOUND_TRANSPORT_V4 { get; }
  
    public Guid SUBLAYER_OUTBOUND_TRANSPORT_V6 { get; }
  
    /// <summary>
    /// Discard sublayers have keys distinct from the plain transport ones above, for each direction
    /// and version.
    /// </summary>
    public Guid SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD { get; }
  
    public Guid SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD { get; }
  
    public Guid SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD { get; }
  
    public Guid SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD { get; }
  }
}
