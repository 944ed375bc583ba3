/*
 * Reports the current Meshnet state and whether that state is still being refreshed.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Messages.Meshnet
{
    public struct MeshnetStateChangedMessage
    {
        public bool IsMeshnetBeingRefreshed { get; set; }

        public MeshnetState State { get; set; }
    }
}
