/*
 * Lists notification event types: the first thirteen members carry EnumMember wire strings for
 * serialization, the members after them have none, and three trailing aliases share values with
 * wire members.
 */
using System.Runtime.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public enum InAppNotificationEventType
{
    [EnumMember(Value = "unknown")]
    Unknown,

    [EnumMember(Value = "content")]
    Content,

    [EnumMember(Value = "offer")]
    Offer,

    [EnumMember(Value = "ncDetails")]
    NcDetails,

    [EnumMember(Value = "ncAction")]
    NcAction,

    [EnumMember(Value = "user_logout")]
    UserLogout,

    [EnumMember(Value = "meshnet_invitation")]
    MeshnetInvitation,

    [EnumMember(Value = "meshnet_invitation_qa")]
    MeshnetInvitationQa,

    [EnumMember(Value = "meshnet_network_update")]
    MeshnetNetworkUpdate,

    [EnumMember(Value = "dark_web_monitor")]
    DarkWebMonitor,

    [EnumMember(Value = "meshnet_machine_delete")]
    MeshnetMachineDeleted,

    /// <summary>
    /// Details and Action use capitalised wire strings, unlike the lowercase or camel-case strings
    /// above.
    /// </summary>
    [EnumMember(Value = "Details")]
    Details,

    [EnumMember(Value = "Action")]
    Action,

    // Members the application's callers use
    ActionNotification,
    Banner,
    BasicNotification,
    BreachScanner,
    Commercial,
    DarkWebMonitorBreachFound,
    DedicatedServerUpdate,
    DeepLink,
    DeepLinkWithCustomData,
    FullScreen,
    INTENT,
    Image,
    LeakDataEvent,
    Link,
    LogoutUser,
    MeshInvite,
    Meshnet,
    MeshnetDeviceDeleted,
    MeshnetInvitationPending,
    MeshnetInviteDeviceAccepted,
    NONE,
    ONBOARDING,
    Operational,
    PROMO,
    PROMO_MODAL,
    PendingInvitation,
    Popup,
    PriceDropEvent,
    RECOMMENDATION,
    SaleEvent,
    Support,
    ThreatProtectionBlocked,
    UCPDarkWebMonitor,
    UserProductUpdate,
    UserServiceUpdate,

    // The Meshnet processors' names of the wire members above, which the notification center sends
    MeshnetDeviceRemovedFromAccount = MeshnetMachineDeleted,
    MeshnetInviteDevice = MeshnetInvitation,
    MeshnetLivePeerUpdate = MeshnetNetworkUpdate
}
