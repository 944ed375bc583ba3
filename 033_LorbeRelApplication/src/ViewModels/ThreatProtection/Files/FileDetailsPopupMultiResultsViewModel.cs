/*
 * Popup view model that adds no members to FileDetailsPopupBaseViewModel and passes its three
 * constructor arguments straight through; only its distinct type sets it apart from the
 * single-result variant.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Files
{
    public class FileDetailsPopupMultiResultsViewModel : FileDetailsPopupBaseViewModel
    {
        public FileDetailsPopupMultiResultsViewModel(
            IEventFacade eventFacade,
            IBridaLiaDeveloperEvents developerEvents,
            FileDetailsItemModel details)
            : base(eventFacade, developerEvents, details)
        {
        }
    }
}
