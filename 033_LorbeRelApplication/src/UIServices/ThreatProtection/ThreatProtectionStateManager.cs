/*
 * Works out one UI threat protection state (Protected, Check or NotProtected) from the web, file
 * and vulnerability detection features and publishes it on the UI thread. A running-state event
 * from any of the three features triggers a recompute, but only for Running, Stopped or Error. An
 * apps-count event always recomputes, and a vulnerability detection availability event recomputes
 * only when the value changes. A cached availability flag decides whether vulnerability detection
 * is taken into account. A deprecated feature forces NotProtected ahead of everything else.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;
using LorbeRel.Core.Models.ThreatProtection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.UIServices.ThreatProtection
{
    public class ThreatProtectionStateManager :
        IThreatProtectionStateManager,
        IUiEventHandler<WebProtectionRunningStateChanged>,
        IUiEventHandler<FileProtectionRunningStateChanged>,
        IUiEventHandler<VulnerabilityDetectionRunningStateChanged>,
        IEventHandler<ThreatProtectionAvailabilityChanged>,
        IEventHandler<VulnerabilityDetectionAvailabilityChanged>,
        IEventHandler<VulnerabilityDetectionAppsCountRetrieved>
    {
        private readonly IWebProtectionManager _webProtectionManager;
        private readonly IFileProtectionManager _fileProtectionManager;
        private readonly IVulnerabilityDetectionManager _vulnerabilityDetectionManager;
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAvailabilityCheck _availabilityCheck;
        
        /// <summary>
        /// False until OnInitializeAsync or an availability event sets it, so vulnerability
        /// detection is ignored until then. The public setter writes it without recomputing the UI
        /// state.
        /// </summary>
        private bool _vulnerabilityDetectionAvailable;
        
        public bool VulnerabilityDetectionAvailable
        {
            get => _vulnerabilityDetectionAvailable;
            set => _vulnerabilityDetectionAvailable = value;
        }

        public ThreatProtectionStateManager(IWebProtectionManager webProtectionManager,
            IFileProtectionManager fileProtectionManager,
            IVulnerabilityDetectionManager vulnerabilityDetectionManager,
            IEventFacade eventFacade,
            IThreatProtectionAvailabilityCheck availabilityCheck)
        {
            _webProtectionManager = webProtectionManager;
            _fileProtectionManager = fileProtectionManager;
            _vulnerabilityDetectionManager = vulnerabilityDetectionManager;
            _eventFacade = eventFacade;
            _availabilityCheck = availabilityCheck;
        }

        protected async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            _vulnerabilityDetectionAvailable = await _availabilityCheck.IsVulnerabilityDetectionAvailable(cancellationToken);
        }
        
        public async Task Handle(WebProtectionRunningStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateOnlyOnSpecificFeatureStates(message.State);
        }

        public async Task Handle(FileProtectionRunningStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateOnlyOnSpecificFeatureStates(message.State);
        }

        public async Task Handle(VulnerabilityDetectionRunningStateChanged message, CancellationToken cancellationToken)
        {
            await UpdateOnlyOnSpecificFeatureStates(message.State);
        }

        public async Task Handle(VulnerabilityDetectionAppsCountRetrieved message, CancellationToken cancellationToken)
        {
            await UpdateThreatProtectionState();
        }
        
        public async Task Handle(VulnerabilityDetectionAvailabilityChanged message, CancellationToken token)
        {
            // An event that repeats the cached value publishes nothing.
            if (_vulnerabilityDetectionAvailable != message.Available)
            {
                _vulnerabilityDetectionAvailable = message.Available;
                await UpdateThreatProtectionState();
            }
        }
        
        /// <summary>
        /// Only the deprecated case is handled here; otherwise this event publishes no UI state.
        /// </summary>
        public async Task Handle(ThreatProtectionAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (await _availabilityCheck.IsDeprecated(cancellationToken))
            {
                await UpdateState(ThreatProtectionUiState.NotProtected);
            }
        }
        
        private async Task UpdateOnlyOnSpecificFeatureStates(ThreatProtectionFeatureState state)
        {
            // Any other feature state publishes nothing, so the UI keeps its last state until one
            // of these three arrives.
            if (state is ThreatProtectionFeatureState.Running or 
                ThreatProtectionFeatureState.Stopped or 
                ThreatProtectionFeatureState.Error)
            {
                await UpdateThreatProtectionState();
            }
        }

        private async Task UpdateThreatProtectionState()
        {
            // A deprecated feature is always shown as NotProtected.
            if (await _availabilityCheck.IsDeprecated(CancellationToken.None))
            {
                await UpdateState(ThreatProtectionUiState.NotProtected);
                return;
            }

            // Both flags are read before the availability branch because both state rules below
            // need them.
            var webEnabled = await _webProtectionManager.IsStarted();
            var fileEnabled = await _fileProtectionManager.IsStarted();
            
            if (!_vulnerabilityDetectionAvailable)
            {
                await UpdateThreatProtectionStateWithoutVulnerabilityDetection(webEnabled, fileEnabled);
                return;
            }
            
            var vdEnabled = await _vulnerabilityDetectionManager.IsStarted();
            // Issues count only while vulnerability detection is started; the && skips
            // AnyVulnerableAppsDetected otherwise.
            var vdIssuesDetected = vdEnabled && _vulnerabilityDetectionManager.AnyVulnerableAppsDetected();
            
            // For example, web and file off with vulnerability detection on and a vulnerable app
            // found gives Check, web on with nothing found gives Protected, and all three off
            // gives NotProtected. Check is possible only when vulnerability detection is running.
            if (webEnabled || fileEnabled || vdEnabled)
            {
                await UpdateState(vdIssuesDetected ? ThreatProtectionUiState.Check : ThreatProtectionUiState.Protected);
            }
            else
            {
                await UpdateState(ThreatProtectionUiState.NotProtected);
            }
        }
        
        /// <summary>
        /// The same rule without vulnerability detection: Check cannot occur, and either web or
        /// file running means Protected.
        /// </summary>
        private async Task UpdateThreatProtectionStateWithoutVulnerabilityDetection(bool webEnabled, bool fileEnabled)
        {
            if(webEnabled || fileEnabled)
            {
                await UpdateState(ThreatProtectionUiState.Protected);
            }
            else
            {
                await UpdateState(ThreatProtectionUiState.NotProtected);
            }
        }

        private async Task UpdateState(ThreatProtectionUiState state)
        {
            // Published on every recompute, even when the state has not changed.
            await _eventFacade.PublishOnUIThreadAsync(new ThreatProtectionUiStateChanged { State = state });
        }
    }
}
