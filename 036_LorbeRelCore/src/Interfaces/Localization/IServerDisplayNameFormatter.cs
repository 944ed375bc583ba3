using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Localization;

/// <summary>
/// Handles formatting of a server name depending on what type of server it is and what data it has.
/// </summary>
public interface IServerDisplayNameFormatter
{
    /// <summary>
    /// Output depends on what type the server is and what data it has.
    /// </summary>
    string Format(ServerDescription server);
}
