namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;

/// <summary>
/// A connection target reached over Meshnet (a peer device routing traffic).
/// </summary>
public interface IMeshnetTarget : IConnectionTarget
{
}
