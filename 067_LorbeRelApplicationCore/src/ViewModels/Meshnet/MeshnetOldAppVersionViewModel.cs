/*
 * Caliburn.Micro screen offering an UpdateApplication action for meshnet.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Meshnet
{
    public class MeshnetOldAppVersionViewModel : Screen
    {
        public void UpdateApplication()
        {
        }
    }
}
