namespace LorbeRel.Application.Core.ViewModels.Settings.AllowIncomingConnectionsBlock
{
    using Caliburn.Micro;
    using LorbeRel.Application.Core.Services.Settings;
    using LorbeRel.Logging;
    using LorbeRel.Logging.Abstractions;
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using ILog = LorbeRel.Logging.Abstractions.ILog;

    /// <summary>
    /// The viewmodel of AllowIncomingConnectionViewModel.
    /// </summary>
    public class AllowIncomingConnectionViewModel : Screen
    {
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();
        private readonly AllowIncomingConnectionsSettingsManager _settingsManager;

        private bool _isAllowingIncomingConnections;

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowIncomingConnectionViewModel"/> class.
        /// </summary>
        /// <param name="settingsManager">Manages settings for allow incoming connections.</param>
        public AllowIncomingConnectionViewModel(AllowIncomingConnectionsSettingsManager settingsManager)
        {
            _settingsManager = settingsManager;
        }

        /// <summary>
        /// Gets or sets a value indicating whether its allowing incoming connections or not.
        /// </summary>
        public bool IsAllowingIncomingConnections
        {
            get => _isAllowingIncomingConnections;
            set => Set(ref _isAllowingIncomingConnections, value);
        }

        /// <inheritdoc />
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            // The shown event is raised before the status is read, every time the screen
            // activates.
            _settingsManager.OnAllowIncomingConnectionsShown();
            IsAllowingIncomingConnections = _settingsManager.GetAllowIncomingConnectionsBlockStatus();
        }

        /// <summary>
        /// Sets the allow incoming connection block.
        /// </summary>
        public async Task ToggleAllowIncomingConnectionBlock()
        {
            try
            {
                // The toggle binding has already changed the property, so this sends the new
                // value.
                await _settingsManager.SetAllowIncomingConnectionsBlock(IsAllowingIncomingConnections);
            }
            catch (Exception e)
            {
                // If the change fails, the flag is flipped back so the switch again shows the last
                // state that was applied.
                IsAllowingIncomingConnections = !IsAllowingIncomingConnections;
                _log.Error("Failed to change allow incoming connections state", e);
            }
        }
    }
}
