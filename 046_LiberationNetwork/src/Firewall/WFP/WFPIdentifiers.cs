/*
 * Fixed values for IWFPIdentifiers: a provider name, a provider GUID and twelve sublayer GUIDs
 * held in static fields, with instance properties that only return them, so every instance reports
 * identical keys. The keys are built once, when the class is first used.
 */
using System;

namespace Liberation.Network.Firewall.WFP
{
  public class WFPIdentifiers : IWFPIdentifiers
  {
    /// <summary>
    /// Public static fields let code read the values without an instance; the properties below give
    /// the same values through the interface.
    /// </summary>
    public static readonly string MY_PROVIDER_NAME = "LorbeRel";

    /// <summary>
    /// WFP finds providers, sublayers and filters by GUID key, so objects added under this key can
    /// be found or deleted only with the same value; changing it leaves earlier ones behind.
    /// </summary>
    public static readonly Guid MY_PROVIDER_GUID = new Guid("0732D41C-0679-4EF1-829C-D0FC4FE2AFA1");

    /// <summary>
    /// Guid cannot be const, so these are static readonly and are parsed from strings at type
    /// initialization; a malformed string would throw there.
    /// </summary>
    public static readonly Guid MY_SUBLAYER_ALE_AUTH_CONNECT_V4 = new Guid("92C759E5-03BA-41AD-A599-68AF2C1A17E5");

    public static readonly Guid MY_SUBLAYER_ALE_AUTH_CONNECT_V6 = new Guid("243C65C8-4D09-41CB-BCFB-8AB58E84A358");

    public static readonly Guid MY_SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4 = new Guid("E29ADFA5-E320-4FC0-A202-001FC6E60F9C");

    public static readonly Guid MY_SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6 = new Guid("5760E3D4-8A31-45C1-B89E-B34436BD8620");

    public static readonly Guid MY_SUBLAYER_INBOUND_TRANSPORT_V4 = new Guid("1730F20F-0A50-4E07-88E2-AECB385D3ABA");

    public static readonly Guid MY_SUBLAYER_INBOUND_TRANSPORT_V6 = new Guid("1A1000F4-22A7-4A1A-B883-1EFFD46CB9EB");

    public static readonly Guid MY_SUBLAYER_OUTBOUND_TRANSPORT_V4 = new Guid("49C11BC6-AA01-49E0-A036-5605AE9681F7");

    public static readonly Guid MY_SUBLAYER_OUTBOUND_TRANSPORT_V6 = new Guid("37985FBB-DD02-48C9-86AB-AFD3B0B7F23F");

    /// <summary>
    /// Each discard sublayer has its own key, never reusing the matching plain transport
    /// sublayer's, so filters in the two can be told apart by sublayer.
    /// </summary>
    public static readonly Guid MY_SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD = new Guid("D6353C7F-1301-4B47-BA89-D9BEC4616242");

    public static readonly Guid MY_SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD = new Guid("537DDCCB-C437-4813-88C8-C10ED93AD65A");

    public static readonly Guid MY_SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD = new Guid("B1219ABA-0305-442B-B49E-C4D3AFCAF8A9");

    public static readonly Guid MY_SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD = new Guid("2369CB3E-0F8A-4A7C-AF32-DCFC71A671B9");

    public string ProviderName => MY_PROVIDER_NAME;
    public Guid ProviderKey => MY_PROVIDER_GUID;

    public Guid SUBLAYER_ALE_AUTH_CONNECT_V4 => MY_SUBLAYER_ALE_AUTH_CONNECT_V4;

    public Guid
    SUBLAYER_ALE_AUTH_CONNECT_V6
    => MY_SUBLAYER_ALE_AUTH_CONNECT_V6;

    public Guid
    SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4
    => MY_SUBLAYER_ALE_AUTH_RECV_ACCEPT_V4;

    public Guid
    SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6
    => MY_SUBLAYER_ALE_AUTH_RECV_ACCEPT_V6;

    public Guid SUBLAYER_INBOUND_TRANSPORT_V4 => MY_SUBLAYER_INBOUND_TRANSPORT_V4;

    public Guid
    SUBLAYER_INBOUND_TRANSPORT_V6
    => MY_SUBLAYER_INBOUND_TRANSPORT_V6;

    public Guid
    SUBLAYER_OUTBOUND_TRANSPORT_V4
    => MY_SUBLAYER_OUTBOUND_TRANSPORT_V4;

    public Guid
    SUBLAYER_OUTBOUND_TRANSPORT_V6
    => MY_SUBLAYER_OUTBOUND_TRANSPORT_V6;

    public Guid
    SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD
    => MY_SUBLAYER_INBOUND_TRANSPORT_V4_DISCARD;

    public Guid
    SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD
    => MY_SUBLAYER_INBOUND_TRANSPORT_V6_DISCARD;

    public Guid
    SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD
    => MY_SUBLAYER_OUTBOUND_TRANSPORT_V4_DISCARD;

    public Guid
    SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD
    => MY_SUBLAYER_OUTBOUND_TRANSPORT_V6_DISCARD;
  }
}
