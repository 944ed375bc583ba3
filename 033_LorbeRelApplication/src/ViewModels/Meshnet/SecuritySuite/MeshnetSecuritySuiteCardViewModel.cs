/*
 * Card variant with the same behaviour as MeshnetSecuritySuiteCardViewModelBase. Its one override
 * sets the analytics source to "home_screen" for the click event, and the constructor passes its
 * dependencies straight to the base.
 */
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Meshnet;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.DalroFen.Common;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Meshnet.SecuritySuite;

public class MeshnetSecuritySuiteCardViewModel : MeshnetSecuritySuiteCardViewModelBase
{
    protected override string AnalyticsFromReference => "home_screen";

    public MeshnetSecuritySuiteCardViewModel(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IMeshnetServiceInvites serviceInvites,
        ITransfersEntities transferEntities,
        IBridaLiaUiEvents events,
        INavigator navigator)
        : base(meshnetAvailabilityChecker, serviceInvites, transferEntities, events, navigator)
    {
    }
}
