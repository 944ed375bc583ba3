/*
 * Single-result counterpart of the multi-results popup view model: it forwards its arguments
 * unchanged to FileDetailsPopupBaseViewModel, so both share the same actions and close event.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    public class FileDetailsPopupSingleResultViewModel : FileDetailsPopupBaseViewModel
    {
        public FileDetailsPopupSingleResultViewModel(
            IEventFacade eventFacade,
            IBridaLiaDeveloperEvents developerEvents,
            FileDetailsItemModel details)
            : base(eventFacade, developerEvents, details)
        {
        }
    }
}
