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
                // t2: the map lacked the country/city/quick-connect arms, so storing any ordinary connection as a recent threw
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Country or global::LorbeRel.Core.Models.UiStates.ConnectionType.CountryBased => global::LorbeRel.Core.Models.RecentsServers.RecentType.Country,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.City or global::LorbeRel.Core.Models.UiStates.ConnectionType.CityBased => global::LorbeRel.Core.Models.RecentsServers.RecentType.City,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.QuickConnect => global::LorbeRel.Core.Models.RecentsServers.RecentType.QuickConnect,
                // h35: the server and group arms (list server rows, specialty groups) threw as well
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Server => global::LorbeRel.Core.Models.RecentsServers.RecentType.Server,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.Category => global::LorbeRel.Core.Models.RecentsServers.RecentType.Category,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCountry => global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryCountry,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryCity => global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryCity,
                global::LorbeRel.Core.Models.UiStates.ConnectionType.CategoryServer => global::LorbeRel.Core.Models.RecentsServers.RecentType.CategoryServer,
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
                // t2: same gap the other way: every country recent (the popular countries too) threw when the recents were read
                global::LorbeRel.Core.Models.RecentsServers.RecentType.Country => global::LorbeRel.Core.Models.UiStates.ConnectionType.Country,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.City => global::LorbeRel.Core.Models.UiStates.ConnectionType.City,
                global::LorbeRel.Core.Models.RecentsServers.RecentType.QuickConnect => global::LorbeRel.Core.Models.UiStates.ConnectionType.QuickConnect,
                // h35: and back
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
