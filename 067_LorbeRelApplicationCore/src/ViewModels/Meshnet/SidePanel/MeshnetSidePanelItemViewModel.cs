/*
 * Base for Meshnet side panel entries. It passes either a plain name or a translation key to
 * SidePanelItemViewModel, hides the more-options button, and leaves More and Connect doing nothing
 * unless a subclass overrides them.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.SidePanel
{
    public class MeshnetSidePanelItemViewModel : SidePanelItemViewModel
    {
        public MeshnetSidePanelItemViewModel(SidePanelGroupDescriptor group, string name) : base(@group, name)
        {
        }

        public MeshnetSidePanelItemViewModel(SidePanelGroupDescriptor group, TranslationKeys translationKey, ITranslationProvider translationProvider)
            : base(group, translationKey, translationProvider)
        {
        }

        public override bool MoreOptionsButtonEnabled => false;

        public override void More(object selected)
        {
        }

        /// <summary>
        /// The default returns a completed task, so clicking a plain entry starts nothing.
        /// </summary>
        public override Task Connect()
        {
            return Task.CompletedTask;
        }
    }
}
