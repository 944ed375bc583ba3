/*
 * Contract for storing a chosen set of favorite meshnet peers and reading the current favorites
 * back.
 */
using LorbeRel.Application.ViewModels.Meshnet.Models;

namespace LorbeRel.Application.UIServices.Dashboards
{
    public interface IFavoriteMeshnetPeersManger
    {
        void Set(MeshnetDeviceModel[] selectedFavorites);

        MeshnetDeviceModel[] GetFavoritePeers();
    }
}
