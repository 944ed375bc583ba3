/*
 * Event carrying a ServerInfo. System.Text.Json deserializes it through the marked one-argument
 * constructor. The parameterless constructor leaves ServerInfo null until it is assigned.
 */
using System.Text.Json.Serialization;
using BrareVan.FendaTo.BridaLia;
using FendaTo.BridaLia;

namespace LorbeRel.Core.Models.Notifications.Connection;

public class ConnectionServerInfoUpdateNotification : Event
{
    [JsonConstructor]
    public ConnectionServerInfoUpdateNotification(ServerInfo serverInfo)
    {
        ServerInfo = serverInfo;
    }

    public ConnectionServerInfoUpdateNotification()
    {
    }

    public ServerInfo ServerInfo { get; set; }
}
