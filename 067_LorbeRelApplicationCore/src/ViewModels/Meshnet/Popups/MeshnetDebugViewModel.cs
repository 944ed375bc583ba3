/*
 * Popup screen that only exposes the Meshnet debug statistics passed to its constructor, for
 * binding.
 */
using Caliburn.Micro;
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Popups
{
    public class MeshnetDebugViewModel : Screen
    {
        public MeshnetDebugStats MeshnetDebugStats { get; set; }

        public MeshnetDebugViewModel(MeshnetDebugStats meshnetDebugStats)
        {
            MeshnetDebugStats = meshnetDebugStats;
        }
    }
}
