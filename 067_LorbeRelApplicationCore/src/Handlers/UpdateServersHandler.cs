/*
 * Handles a request to refresh server data by first telling the UI and then rebuilding each
 * derived server view from the joined server groups, pushing each into its Current holder. The
 * holders are updated in a fixed order: P2P servers, the full server list, countries, then
 * categories. Only the full list is built asynchronously, so countries and categories change only
 * after it completes.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.Servers;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Handlers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Handlers
{
    public class UpdateServersHandler : IEventHandler<UpdateServersRequested>
    {
        /// <summary>
        /// The single source from which every published server view is built.
        /// </summary>
        private readonly JoinedServerGroups _compositeServerGroups;
        private readonly Current<P2PServers> _currentP2PServers;
        private readonly Current<ServerDescription[]> _currentServers;
        private readonly Current<ICountriesServerGroups> _currentCountries;
        private readonly Current<ICategoriesServerGroups> _currentCategories;
        private readonly IEventFacade _eventFacade;

        public UpdateServersHandler(JoinedServerGroups compositeServerGroups, Current<P2PServers> currentP2PServers,
            Current<ServerDescription[]> currentServers, Current<ICountriesServerGroups> currentCountries, Current<ICategoriesServerGroups> currentCategories,
            IEventFacade eventFacade)
        {
            _compositeServerGroups = compositeServerGroups;
            _currentP2PServers = currentP2PServers;
            _currentServers = currentServers;
            _currentCountries = currentCountries;
            _currentCategories = currentCategories;
            _eventFacade = eventFacade;
        }

        public async Task Handle(UpdateServersRequested notification, CancellationToken cancellationToken)
        {
            // This message is awaited before any holder receives a new value.
            await _eventFacade.PublishOnUIThreadAsync(new UpdateServersMessage());
            _currentP2PServers.OnValueChanged(_compositeServerGroups.CreateP2PServers());
            // This is the only awaited build. If it throws, the P2P holder already has its new
            // value while countries and categories keep their old ones.
            _currentServers.OnValueChanged(await _compositeServerGroups.CreateCurrentServers());
            _currentCountries.OnValueChanged(_compositeServerGroups.CreateCountries());
            _currentCategories.OnValueChanged(_compositeServerGroups.CreateCategories());
        }
    }
}
