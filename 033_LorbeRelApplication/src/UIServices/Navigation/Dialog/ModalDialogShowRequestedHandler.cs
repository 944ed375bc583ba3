using System;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Core;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.ViewModels.Deprecation;
using LorbeRel.Application.ViewModels.Dialog;
using LorbeRel.Application.ViewModels.ThreatProtection.Dialogs;
using LorbeRel.Core.Messages.Dialog;
using DialogKind = LorbeRel.Core.Enums.DialogService;

namespace LorbeRel.Application.UIServices.Navigation.Dialog;

/// <summary>
/// Opens the modal a ModalDialogShowRequested names: the first members of the enum are the view
/// model type names, the others are the callers' prompts (Threat Protection's expired, expired-plan
/// and upsell prompts, the dedicated IP and dedicated server expiry notices and purchase offer, the
/// breach scanner's expired-subscription prompt). FromReference and the custom object (an email or
/// whether the user was reconnected) go to the view model. A member with no dialog is logged. The
/// modal is not awaited, so the publisher goes on while the dialog is open.
/// </summary>
public class ModalDialogShowRequestedHandler : IUiEventHandler<ModalDialogShowRequested>
{
    private readonly ILifetimeScope _scope;
    private readonly IDialogService _dialogService;
    private readonly ILogger<ModalDialogShowRequestedHandler> _logger;

    public ModalDialogShowRequestedHandler(ILifetimeScope scope, IDialogService dialogService, ILogger<ModalDialogShowRequestedHandler> logger)
    {
        _scope = scope;
        _dialogService = dialogService;
        _logger = logger;
    }

    public Task Handle(ModalDialogShowRequested message, CancellationToken cancellationToken)
    {
        var fromReference = new NamedParameter("fromReference", message.FromReference);
        var wasReconnected = new NamedParameter("wasReconnected", message.CustomObject is true);

        var shown = message.DialogServiceEnum switch
        {
            DialogKind.ThreatProtection => Show(typeof(NotSubscribedThreatProtectionViewModel), fromReference),
            DialogKind.NotSubscribedTpStandaloneViewModel or DialogKind.ExpiredPlan => Show(typeof(NotSubscribedTpStandaloneUserViewModel)),
            DialogKind.ThreatProtectionUpsell => Show(typeof(ThreatProtectionSelectPlanPopupViewModel)),
            DialogKind.AppDeprecatedViewModel => Show(typeof(AppDeprecatedViewModel)),
            DialogKind.NoAssignedDedicatedIpViewModel => Show(typeof(NoAssignedDedicatedIpViewModel)),
            DialogKind.DedicatedIpExpiredViewModel or DialogKind.VirtualDedicatedIpExpired => Show(typeof(DedicatedIpExpiredViewModel), wasReconnected),
            DialogKind.DedicatedServerExpiredViewModel or DialogKind.DedicatedServerExpired => Show(typeof(DedicatedServerExpiredViewModel), wasReconnected),
            DialogKind.DedicatedIpUpsell or DialogKind.OfferPlanSelect => Show(typeof(NoDedicatedIpViewModel)),
            DialogKind.ExpiredVpnSubscription => Show(typeof(NotSubscribedUserViewModel), fromReference, new NamedParameter("email", message.CustomObject as string)),
            _ => null,
        };

        if (shown == null)
        {
            _logger.LogWarning("No dialog is shown for {DialogService} (from {FromReference})", message.DialogServiceEnum, message.FromReference);
            return Task.CompletedTask;
        }

        shown.SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    /// <summary>
    /// A registered view model comes from the container; any other is built in its own lifetime
    /// scope, as the view model resolver does, and that scope ends when the dialog closes.
    /// </summary>
    private async Task Show(Type viewModelType, params Parameter[] parameters)
    {
        if (_scope.IsRegistered(viewModelType))
        {
            await _dialogService.ShowModal((Screen)_scope.Resolve(viewModelType, parameters));
            return;
        }

        using var owner = _scope.BeginLifetimeScope(b => b.RegisterType(viewModelType).AsSelf());
        await _dialogService.ShowModal((Screen)owner.Resolve(viewModelType, parameters));
    }
}
