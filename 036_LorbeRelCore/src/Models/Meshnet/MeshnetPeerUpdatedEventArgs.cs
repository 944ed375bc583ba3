/*
 * Event argument type for a Meshnet peer update that carries no data.
 */
namespace LorbeRel.Core.Models.Meshnet
{
    public class MeshnetPeerUpdatedEventArgs
    {
    }
}
