/*
 * Stores favorite Meshnet devices and returns the stored favorites' identifiers.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Interfaces.DashboardOld;

public interface IFavoritePeersRepository
{
    void StoreFavorites(MeshnetDevice[] favorites);
    string[] GetFavoritePeersIdentifiers();
}
