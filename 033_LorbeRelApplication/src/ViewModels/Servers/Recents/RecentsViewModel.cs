/*
 * Shows up to three recent server connections and turns a chosen one into a connection request.
 * Activation, UpdateRecentServers and the dedicated-IP upsell flag change each reload the list
 * from the recents manager, while RecentsUpdated supplies the list directly. All four paths end in
 * RefreshRecents, which rebuilds the bound collection on the dispatcher. Connecting stamps
 * analytics data onto the recent's connect parameters according to where the command came from,
 * then publishes a legacy connection request without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Messages.DedicatedIP;
using LorbeRel.Core.Interfaces.RecentsServers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Messages.RecentsServers;
using LorbeRel.Application.Commands;
using LorbeRel.FeatureConfig;
using LorbeRelFeatureConfig = LorbeRel.Core.Models.Settings.LorbeRelFeatureConfig;
using FcDedicatedIPNewUpsellEnabledChanged = BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp.FcDedicatedIPNewUpsellEnabledChanged;

namespace LorbeRel.Application.ViewModels.Servers.Recents
{
    public class RecentsViewModel : Screen, ISubscribedEventHandler<UpdateRecentServers>,
        ISubscribedEventHandler<RecentsUpdated>, IUiEventHandler<FcDedicatedIPNewUpsellEnabledChanged>
    {
        private readonly IDispatcher _dispatcher;
        private readonly IRecentsManager _recentsManager;
        private readonly IOptionsMonitor<LorbeRelFeatureConfig> _featureConfig;
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// Bound list whose contents RefreshRecents replaces on the dispatcher, holding at most
        /// three entries after each refresh.
        /// </summary>
        public BindableCollection<RecentsEntry> Recents { get; } = new();
        public ICommand ConnectCommand { get; }

        public RecentsViewModel(IDispatcher dispatcher, IRecentsManager recentsManager,
            IOptionsMonitor<LorbeRelFeatureConfig> featureConfig,
            ICommandFactory commandFactory, IEventFacade eventFacade)
        {
            _dispatcher = dispatcher;
            _recentsManager = recentsManager;
            _featureConfig = featureConfig;
            _eventFacade = eventFacade;

            // The command can execute only when a parameter with a non-null Recent is supplied, so
            // a null parameter leaves it disabled.
            ConnectCommand = commandFactory.Create<ConnectCommandParameters>("ConnectCommand",
                Connect,
                x => x?.Recent != null);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            var recents = await _recentsManager.GetRecents();

            await RefreshRecents(recents);
        }

        public async Task Handle(UpdateRecentServers message, CancellationToken cancellationToken)
        {
            var recents = await _recentsManager.GetRecents();

            await RefreshRecents(recents);
        }

        public Task Handle(RecentsUpdated notification, CancellationToken cancellationToken)
        {
            return RefreshRecents(notification.Recents);
        }

        /// <summary>
        /// Re-fetching here makes RefreshRecents reapply its filter with the new flag value, which
        /// it reads from CurrentValue on every refresh.
        /// </summary>
        public async Task Handle(FcDedicatedIPNewUpsellEnabledChanged notification, CancellationToken cancellationToken)
        {
            var recents = await _recentsManager.GetRecents();

            await RefreshRecents(recents);
        }

        private Task Connect(ConnectCommandParameters parameters, CancellationToken cancellationToken)
        {
            var parameter = parameters?.Recent;
            // A recent with no connect parameters makes the command a silent no-op.
            if (parameter?.UiConnectParameters is null)
            {
                return Task.CompletedTask;
            }

            // For example, Dashboard maps to RecentDashboard with source "recent_dashboard", while
            // any unlisted source falls back to Recent with a null analytics source.
            var (origin, source) = parameters.Source switch
            {
                ConnectionSource.Dashboard => (ConnectOrigin.RecentDashboard, "recent_dashboard"),
                ConnectionSource.FsRecentConnections => (ConnectOrigin.RecentSidePanel, "recent_sidepanel"),
                _ => (ConnectOrigin.Recent, null)
            };

            // This changes the Recent's own UiConnectParameters object, so the analytics data
            // stays on that instance after the call.
            parameter.UiConnectParameters.AnalyticsData = new ConnectAnalyticsData
            {
                Origin = origin,
                AnalyticsSource = source
            };

            // Published without awaiting, so the command finishes before any connection attempt
            // does.
            _eventFacade.PublishAndForget(new LegacyConnectionRequested(parameter.UiConnectParameters), cancellationToken);

            return Task.CompletedTask;
        }

        private Task RefreshRecents(IEnumerable<Recent> recents)
        {
            return _dispatcher.InvokeAsync(() =>
            {
                // Filtering runs before Take(3): with the flag on and recents [DedicatedIP, A, B,
                // C], the shown entries are A, B and C. A recent with null UiConnectParameters
                // passes, since null is not DedicatedIP.
                Recents.Update(recents
                    .Where(recent => _featureConfig.CurrentValue.DedicatedIPNewUpsellEnabled
                        ? recent.UiConnectParameters?.Query.ServerGroup is not ServerGroup.DedicatedIP
                        : true)
                    .Take(3)
                    .Select(recent => new RecentsEntry(recent)));
            });
        }

        /// <summary>
        /// Pairs the chosen recent with the UI area it was picked from, which Connect maps to an
        /// analytics origin.
        /// </summary>
        public record ConnectCommandParameters(Recent Recent, ConnectionSource Source);
    }
}
