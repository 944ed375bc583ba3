/*
 * Converts server info to and from a notification shape. Mapperly generates both directions as
 * extension methods. ServerInfoNotification holds the eleven copied fields as settable properties
 * seeded from its primary constructor.
 */
using BrareVan.FendaTo.BridaLia;
using FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Enums;
using Riok.Mapperly.Abstractions;
using FendaTo.BridaLia.Enums;

namespace LorbeRel.Core.Models.Notifications.Connection;

[Mapper]
public static partial class NotificationTypeMapper
{
    /// <summary>
    /// Mapperly generates the body at build time and pairs members by name, so renaming a property
    /// here changes what gets copied.
    /// </summary>
    public static partial ServerInfoNotification Map(this ServerInfo serverInfo);
    /// <summary>
    /// Overrides name matching for one member: Country is written to the target member named
    /// "county". Renaming either side breaks that pairing.
    /// </summary>
    [MapProperty(nameof(ServerInfoNotification.Country), "county")]
    public static partial ServerInfo Map(this ServerInfoNotification serverInfoNotification);
}

public class ServerInfoNotification(
    string City,
    string Country,
    string Domain,
    ServerGroup Group,
    string Ip,
    Protocol Protocol,
    ServerListSource ServerListSource,
    ServerSelectionRule ServerSelectionRule,
    Technology Technology,
    ConnectionTrigger ConnectionTrigger,
    ServerType ServerType)
{
    /// <summary>
    /// Fills every field with empty strings or fixed enum values, so an instance can be built
    /// without arguments.
    /// </summary>
    public ServerInfoNotification() : this("", "", "", ServerGroup.Undefined, "", Protocol.Udp, ServerListSource.None,
        ServerSelectionRule.Recommended, Technology.ValsaLia, ConnectionTrigger.None, ServerType.Physical)
    {
    }

    public string City { get; set; } = City;

    public string Country { get; set; } = Country;

    public string Domain { get; set; } = Domain;

    public ServerGroup Group { get; set; } = Group;

    public string Ip { get; set; } = Ip;

    public Protocol Protocol { get; set; } = Protocol;

    public ServerListSource ServerListSource { get; set; } = ServerListSource;

    public ServerSelectionRule ServerSelectionRule { get; set; } = ServerSelectionRule;

    public Technology Technology { get; set; } = Technology;

    public ConnectionTrigger ConnectionTrigger { get; set; } = ConnectionTrigger;

    public ServerType ServerType { get; set; } = ServerType;
}
