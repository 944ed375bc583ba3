using CommunityToolkit.Mvvm.Input;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

/// <summary>
/// Meshnet state and actions shared by the server list views.
/// </summary>
public interface IMeshnetContext
{
    IAsyncRelayCommand TurnOnMeshnetCommand { get; }

    IAsyncRelayCommand LearnMoreCommand { get; }

    MeshnetState State { get; }
}
