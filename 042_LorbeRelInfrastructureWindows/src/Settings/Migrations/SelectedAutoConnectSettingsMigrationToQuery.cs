/*
 * Converts the old auto-connect mode, target and selection strings into a VpnServerQuery on the
 * settings DTO. It also sets AutoConnectFastest to match. ParseServerTarget finds a server id, and
 * GetConnectTarget finds a group-based query. Migrate picks between them, and otherwise falls back
 * to a fastest P2P query. A final step replaces an Undefined group with P2P.
 */
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Infrastructure.Windows.Settings.Migrations
{
    public static class SelectedAutoConnectSettingsMigrationToQuery
    {
        public static void Migrate(ISettings settings, SettingsDto currentSettingsDto)
        {
            var serverTarget = ParseServerTarget(currentSettingsDto);
            var connectTarget = GetConnectTarget(currentSettingsDto);
            // The group-based target wins only when no nonzero server id was parsed. A parsed id
            // of 0 counts as no server.
            if (connectTarget != null && (!serverTarget.HasValue || serverTarget.Value == 0))
            {
                currentSettingsDto.AutoConnectFastest = false;
                currentSettingsDto.AutoConnectQuery = connectTarget;
            }
            else if (serverTarget.HasValue && serverTarget.Value != 0)
            {
                currentSettingsDto.AutoConnectQuery = new VpnServerQueryBuilder().InSpecificServer(serverTarget.Value)
                                                                                 .OfServerGroup(currentSettingsDto.AutoConnectPrimarySelection.GetEnumValueByValueName<ServerGroup>() == ServerGroup.Obfuscated
                                                                                                     ? ServerGroup.Obfuscated
                                                                                                     : ServerGroup.P2P)
                                                                                 .Build();
                currentSettingsDto.AutoConnectFastest = false;
            }
            else
            {
                currentSettingsDto.AutoConnectQuery = new VpnServerQueryBuilder().OfServerGroup(ServerGroup.P2P).Build();
                currentSettingsDto.AutoConnectFastest = true;
            }

            // This runs after every branch. It rebuilds the query with P2P while keeping the
            // country, city and specific server id. This covers the cases where GetConnectTarget
            // resolved no group.
            if (currentSettingsDto.AutoConnectQuery.ServerGroup == ServerGroup.Undefined)
            {
                currentSettingsDto.AutoConnectQuery = new VpnServerQuery(null, ServerGroup.P2P, currentSettingsDto.AutoConnectQuery.CountryId,
                                                                    currentSettingsDto.AutoConnectQuery.CityId, currentSettingsDto.AutoConnectQuery.SpecificServerID);
            }
        }

        private static Option<int> ParseServerTarget(SettingsDto settings)
        {
            // An id is returned only when the mode is exactly "server" and the target parses as an
            // int. A non-numeric target gives None.
            if (settings.AutoConnectMode == "server" && int.TryParse(settings.AutoConnectTarget, out var serverTarget))
                return serverTarget;
            return Option<int>.None;
        }

        private static VpnServerQuery GetConnectTarget(SettingsDto currentSettingsDto)
        {
            // When this option has no value, the method returns null, and Migrate then ignores the
            // group-based path.
            var autoConnectTarget = (Option<string>)currentSettingsDto.AutoConnectTarget;
            var autoConnectTargetPrimarySelection = currentSettingsDto.AutoConnectPrimarySelection;
            var autoConnectTargetSecondarySelection = currentSettingsDto.AutoConnectSecondarySelection;

            if (autoConnectTarget.HasValue)
            {
                // When the primary selection names no ServerGroup and is not "QuickConnect", the
                // group is read from the target string instead.
                if (autoConnectTargetPrimarySelection.GetEnumValueByValueName<ServerGroup>() == ServerGroup.Undefined
                    && autoConnectTargetPrimarySelection != "QuickConnect")
                {
                    return new VpnServerQuery(null, autoConnectTarget.Value.GetEnumValueByValueName<ServerGroup>());
                }

                // Both remaining paths build the same query, using the group named by the primary
                // selection.
                if (autoConnectTargetSecondarySelection != AutoConnectTarget.Recent.ToString()
                    && autoConnectTargetSecondarySelection != autoConnectTarget.Value)
                {
                    return new VpnServerQuery(null, autoConnectTargetPrimarySelection.GetEnumValueByValueName<ServerGroup>());
                }

                return new VpnServerQuery(null, autoConnectTargetPrimarySelection.GetEnumValueByValueName<ServerGroup>());
            }

            return null;
        }
    }
}
