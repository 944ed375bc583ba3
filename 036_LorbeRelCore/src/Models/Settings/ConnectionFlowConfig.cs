/*
 * Defines the connection flow settings in their own ConnectionFlow section, with defaults of Auto
 * protocol, quick connect and a Standard server group query. MigrationId is the id that
 * ConnectionFlowMigrationStatus checks.
 */
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = ConnectionFlowConfig.SectionKey, Prefix = ConnectionFlowConfig.SectionKey)]
public class ConnectionFlowConfig
{
    public const string SectionKey = "ConnectionFlow";
    public const string MigrationId = "f12b5ff9-711e-46e1-a663-d9e91a402830";

    public bool ShouldConnectAfterStartup { get; set; }

    public bool PostQuantumCryptographyEnabled { get; set; }

    public VpnProtocol VpnProtocol { get; set; } = ConnectionConfig.DefaultVpnProtocol;

    public ConnectionProtocol ConnectionProtocol { get; set; } = ConnectionProtocol.Auto;

    public ConnectionType ConnectionType { get; set; } = ConnectionType.QuickConnect;

    /// <summary>
    /// Nullable even though it starts with a query, which is why GetConnectionQueryOrDefault
    /// substitutes a Standard group query for null.
    /// </summary>
    public VpnServerQuery? ConnectionQuery { get; set; } = new VpnServerQueryBuilder().OfServerGroup(ServerGroup.Standard).Build();
}
