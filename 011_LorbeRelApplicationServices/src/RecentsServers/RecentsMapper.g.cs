#nullable enable
#pragma warning disable 618
#pragma warning disable 612
#pragma warning disable 414
#pragma warning disable 219
#pragma warning disable 8073
#pragma warning disable 3016
#pragma warning disable 8603
#pragma warning disable 8604

namespace LorbeRel.Application.Services.RecentsServers
{
    internal static class RecentsMapper
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        public static global::LorbeRel.Core.Models.RecentsServers.RecentType Map(global::LorbeRel.Core.Models.UiStates.ConnectionType connectionType)
        {
            return connectionType switch
            {
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet => global::LorbeRel.Core.Models.RecentsServers.RecentType.Meshnet,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.MeshnetExit => global::LorbeRel.Core.Models.RecentsServers.RecentType.MeshnetExit,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.P2P => global::LorbeRel.Core.Models.RecentsServers.RecentType.P2P,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Obfuscated => global::LorbeRel.Core.Models.RecentsServers.RecentType.Obfuscated,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Recent => global::LorbeRel.Core.Models.RecentsServers.RecentType.Recent,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Standard => global::LorbeRel.Core.Models.RecentsServers.RecentType.Standard,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Double => global::LorbeRel.Core.Models.RecentsServers.RecentType.Double,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Peer2Peer => global::LorbeRel.Core.Models.RecentsServers.RecentType.Peer2Peer,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Onion => global::LorbeRel.Core.Models.RecentsServers.RecentType.Onion,
                // The app's connect types map to the recent types RecentsManager's own switch takes
                // (a group's location becomes a specialty recent there); a name appended to
                // ConnectionType maps as the member it means.
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Country or global::LorbeRel.Core.Models.UiStates.ConnectionType.CountryBased or global::LorbeRel.Core.Models.UiStates.ConnectionType.TechnologyTriggeredCountryBased or global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCountry => global::LorbeRel.Core.Models.RecentsServers.RecentType.Country,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.City or global::LorbeRel.Core.Models.UiStates.ConnectionType.CityBased or global::LorbeRel.Core.Models.UiStates.ConnectionType.TechnologyTriggeredCityBased or global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCity => global::LorbeRel.Core.Models.RecentsServers.RecentType.City,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.QuickConnect or global::LorbeRel.Core.Models.UiStates.ConnectionType.Quick => global::LorbeRel.Core.Models.RecentsServers.RecentType.QuickConnect,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Server or global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryServer or global::LorbeRel.Core.Models.UiStates.ConnectionType.CountryBasedSpecific or global::LorbeRel.Core.Models.UiStates.ConnectionType.TechnologyTriggeredCountryBasedSpecific or global::LorbeRel.Core.Models.UiStates.ConnectionType.NoRecommendation => global::LorbeRel.Core.Models.RecentsServers.RecentType.Standard,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Category or global::LorbeRel.Core.Models.UiStates.ConnectionType.TechnologyTriggeredRecommendedBased => global::LorbeRel.Core.Models.RecentsServers.RecentType.Specific,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.DedicatedServer => global::LorbeRel.Core.Models.RecentsServers.RecentType.DedicatedIp,
                _ => throw new global::System.ArgumentOutOfRangeException(nameof(connectionType), connectionType, "The value of enum ConnectionType is not supported")
            };
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        public static global::LorbeRel.Core.Models.UiStates.ConnectionType Map(global::LorbeRel.Core.Models.RecentsServers.RecentType recentType)
        {
            return recentType switch
            {
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Standard => global::LorbeRel.Core.Models.UiStates.ConnectionType.Standard,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Double => global::LorbeRel.Core.Models.UiStates.ConnectionType.Double,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.P2P => global::LorbeRel.Core.Models.UiStates.ConnectionType.P2P,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Obfuscated => global::LorbeRel.Core.Models.UiStates.ConnectionType.Obfuscated,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Peer2Peer => global::LorbeRel.Core.Models.UiStates.ConnectionType.Peer2Peer,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Onion => global::LorbeRel.Core.Models.UiStates.ConnectionType.Onion,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Meshnet => global::LorbeRel.Core.Models.UiStates.ConnectionType.Meshnet,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.MeshnetExit => global::LorbeRel.Core.Models.UiStates.ConnectionType.MeshnetExit,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Recent => global::LorbeRel.Core.Models.UiStates.ConnectionType.Recent,
                // Every type RecentsManager stores maps back to a connect type it records as that
                // recent type again; the group types of earlier recents map by name.
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Country => global::LorbeRel.Core.Models.UiStates.ConnectionType.Country,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.City => global::LorbeRel.Core.Models.UiStates.ConnectionType.City,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.QuickConnect => global::LorbeRel.Core.Models.UiStates.ConnectionType.QuickConnect,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Specialty => global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCountry,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.SpecialtyCity => global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCity,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.DedicatedIp or global::LorbeRel.Core.Models.RecentsServers.RecentType.DedicatedIpCity => global::LorbeRel.Core.Models.UiStates.ConnectionType.DedicatedServer,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Server => global::LorbeRel.Core.Models.UiStates.ConnectionType.Server,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Category => global::LorbeRel.Core.Models.UiStates.ConnectionType.Category,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryCountry => global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCountry,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryCity => global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCity,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryServer => global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryServer,
                _ => throw new global::System.ArgumentOutOfRangeException(nameof(recentType), recentType, "The value of enum RecentType is not supported")
            };
        }
    }
}
