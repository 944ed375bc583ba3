/*
 * Security-suite card variant that keeps all of the base class's behaviour and overrides only the
 * analytics source, so card clicks are reported as coming from "home_screen". Its constructor
 * forwards the five services unchanged.
 */
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.Meshnet;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.DalroFen.Common;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using FendaTo.BridaLia.Interfaces;

namespace LorbeRel.Application.ViewModels.Meshnet.SecuritySuite;

public class MeshnetDashboardSecuritySuiteCardViewModel : MeshnetSecuritySuiteCardViewModelBase
{
    /// <summary>
    /// Passed as the first argument of ItemClicked when the card is clicked.
    /// </summary>
    protected override string AnalyticsFromReference => "home_screen";

    public MeshnetDashboardSecuritySuiteCardViewModel(
        IMeshnetAvailabilityChecker meshnetAvailabilityChecker,
        IMeshnetServiceInvites serviceInvites,
        ITransfersEntities transferEntities,
        IBridaLiaUiEvents events,
        INavigator navigator)
        : base(meshnetAvailabilityChecker, serviceInvites, transferEntities, events, navigator)
    {
    }
}
