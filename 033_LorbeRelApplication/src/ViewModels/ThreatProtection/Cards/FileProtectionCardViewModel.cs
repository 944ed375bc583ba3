using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using Microsoft.Extensions.Logging;
using Melranex.UI.Controls.Controls;
using Melranex.UI.Controls.Controls.Buttons;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.ThreatProtection.Pause;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.ThreatProtection;
using LorbeRel.Core.Messages;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Messages.ThreatProtection.PageNavigation;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.ThreatProtection;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Cards
{
    /// <summary>
    /// Card on the threat-protection screen that shows file protection as On, PartiallyOn, Paused or
    /// Off, and lets the user turn it on or off, pause it with a countdown and remember the chosen
    /// pause option (the web protection card's twin).
    /// </summary>
    public class FileProtectionCardViewModel : Screen, IDisposable,
        IUiEventHandler<FileProtectionRunningStateChanged>,
        IUiEventHandler<FileProtectionPauseDurationChanged>,
        IUiEventHandler<FileProtectionSettingsChanged>

    {
        private readonly IEventFacade _eventFacade;
        private readonly IFileProtectionManager _fileProtectionManager;
        private readonly IAppSettingsManager _appSettings;
        private readonly IThreatProtectionPauseHelper _threatProtectionPauseHelper;
        private readonly ITranslationProvider _translationProvider;
        private State _webProtectionState;
        private TimeSpan _pauseDuration;
        private bool _enabled;
        private bool _isBusy;
        private string _pauseDurationText;
        private ThreatProtectionPauseButtonEntry _preferedPauseButtonOption;

        public BindableCollection<ThreatProtectionPauseButtonEntry> PauseElementList { get; } = new();

        public State FileProtectionState
        {
            get { return _webProtectionState; }
            set
            {
                if (_webProtectionState == value)
                {
                    return;
                }

                _webProtectionState = value;
                NotifyOfPropertyChange(nameof(FileProtectionState));
            }
        }
        
        public bool Enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                NotifyOfPropertyChange(nameof(Enabled));
            }
        }

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value)
                {
                    return;
                }

                _isBusy = value;
                NotifyOfPropertyChange(nameof(IsBusy));
            }
        }

        public string PauseDurationText
        {
            get => _pauseDurationText;
            set
            {
                if (string.Equals(_pauseDurationText, value, StringComparison.Ordinal))
                {
                    return;
                }
                _pauseDurationText = value;
                NotifyOfPropertyChange(nameof(PauseDurationText));
            }
        }

        public ThreatProtectionPauseButtonEntry PreferedPauseButtonOption
        {
            get => _preferedPauseButtonOption;
            set
            {
                if (Equals(_preferedPauseButtonOption, value))
                {
                    return;
                }

                _preferedPauseButtonOption = value;
                NotifyOfPropertyChange(nameof(PreferedPauseButtonOption));
            }
        }

        public FileProtectionCardViewModel(IEventFacade eventFacade, IFileProtectionManager fileProtectionManager, IAppSettingsManager appSettings, IThreatProtectionPauseHelper threatProtectionPauseHelper, ITranslationProvider translationProvider)
        {
            _eventFacade = eventFacade;
            _fileProtectionManager = fileProtectionManager;
            _appSettings = appSettings;
            _threatProtectionPauseHelper = threatProtectionPauseHelper;
            _translationProvider = translationProvider;

            // Pause entries are filled here and again on each language change, so their labels
            // follow the current language.
            FillPauseEntries();
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // _pauseDuration keeps the last value received while the card was inactive, so the
            // countdown text is rebuilt on activation.
            UpdatePauseDuration(_pauseDuration);
            UpdateDefaultPauseValue();
            await base.OnActivateAsync(cancellationToken);
        }

        public void OpenFileProtection()
        {
            _eventFacade.PublishOnUIThreadAsync<ShowFileProtectionScreen>();
        }

        public async Task TurnOn()
        {
            // Only turning on is blocked while a state change is in progress; turning off, pausing
            // and resuming are not blocked.
            if (IsBusy)
            {
                return;
            }

            await SendAnalytics("file_protection_on");
            await _fileProtectionManager.Start(ThreatProtectionFeatureCallerOrigin.ApplicationCard);
        }

        public async Task TurnOff()
        {
            await SendAnalytics("file_protection_off");
            await _fileProtectionManager.Stop(ThreatProtectionFeatureCallerOrigin.ApplicationCard, false);
        }

        public async Task Pause(int minutes)
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Tray, "Snooze", "file_protection_card", minutes.ToString()));
            await _fileProtectionManager.Pause(TimeSpan.FromMinutes(minutes));
        }

        public async Task Resume()
        {
            await SendAnalytics("Resume");
            await _fileProtectionManager.Resume(ThreatProtectionFeatureCallerOrigin.User);
        }

        public async Task OnItemClicked(ItemClickedRoutedEventArgs args)
        {
            if (args.Item is not ThreatProtectionPauseButtonEntry selectedItem)
            {
                return;
            }

            // The chosen entry is saved by its Duration, and UpdateDefaultPauseValue finds it
            // again by that value.
            PreferedPauseButtonOption = selectedItem;
            _appSettings.Save(s => s.FileProtectionPreferedPauseButtonOption = selectedItem.Duration);
            // A Duration of 0 marks the "turn off" entry rather than a zero-length pause.
            if (selectedItem.Duration == 0)
            {
                await TurnOff();
            }
            else
            {
                await Pause(selectedItem.Duration);
            }
        }

        public async Task Handle(FileProtectionRunningStateChanged message, CancellationToken token)
        {
            // Transitional states only set the busy flag and leave FileProtectionState as it is
            // until a settled state arrives.
            if (message.State == ThreatProtectionFeatureState.Stopping ||
                message.State == ThreatProtectionFeatureState.Starting ||
                message.State == ThreatProtectionFeatureState.Pausing ||
                message.State == ThreatProtectionFeatureState.Resuming)
            {
                IsBusy = true;
            }
            else if (message.State == ThreatProtectionFeatureState.Paused) 
            {
                IsBusy = false;
                FileProtectionState = State.Paused;
                UpdatePauseDuration(_pauseDuration);
            }
            else
            {
                // The countdown text is cleared before UpdateState runs, because UpdateState
                // treats any non-empty text as Paused.
                PauseDurationText = string.Empty;
                Enabled = message.State == ThreatProtectionFeatureState.Running;                
                IsBusy = false;
                await UpdateState();
            }            
        }

        public async Task Handle(FileProtectionPauseDurationChanged message, CancellationToken cancellationToken)
        {
            _pauseDuration = message.Duration;
            UpdatePauseDuration(_pauseDuration);

            await Task.CompletedTask;
        }

        public async Task Handle(FileProtectionSettingsChanged message, CancellationToken token)
        {
            // Category changes only matter while protection is running; when it is off the state
            // stays Off.
            if (!Enabled)
            {
                return;
            }

            await UpdateState();
        }

        private void UpdatePauseDuration(TimeSpan duration)
        {
            // Duration updates that arrive while the state is not Paused are ignored here, but
            // _pauseDuration has already been stored by the caller.
            if (!IsPaused())
            {
                return;
            }

            var format = TranslationKeys.ThreatProtectionResumesInMinutes;
            string timeString;
            // One hour or more is shown as hours and minutes, e.g. 1h25m as "01:25". Under an hour
            // it is shown as minutes and seconds, e.g. 4m07s as "04:07".
            if (duration.Hours > 0)
            {
                format = TranslationKeys.ThreatProtectionResumesInHoursAndMinutes;
                timeString = $"{duration.Hours:00}:{duration.Minutes:00}";
            }
            else
            {
                timeString = $"{Math.Floor(duration.TotalMinutes):00}:{duration.Seconds:00}";
            }

            PauseDurationText = format.GetValue(timeString);
        }

        private void FillPauseEntries()
        {
            PauseElementList.AddRange(_threatProtectionPauseHelper.GeneratePauseOptions());
        }

        private void UpdateDefaultPauseValue()
        {
            int preferedPauseDuration = _appSettings.Get().FileProtectionPreferedPauseButtonOption;
            // Gives null when no entry has the saved duration, for example when the pause options
            // no longer include it.
            PreferedPauseButtonOption = PauseElementList.FirstOrDefault(x => x.Duration == preferedPauseDuration);
        }

        private bool IsPaused()
        {
            return FileProtectionState == State.Paused;
        }

        private async Task UpdateState()
        {
            // The category query runs on every call, even when the result is not used because the
            // state ends up Off or Paused.
            var allCategoriesEnabled = await _fileProtectionManager.AreAllCategoriesEnabled();

            if (!Enabled)
            {
                FileProtectionState = State.Off;
            }
            else if (!String.IsNullOrEmpty(PauseDurationText))
            {
                FileProtectionState = State.Paused;
            }
            else
            {
                FileProtectionState = allCategoriesEnabled ? State.On : State.PartiallyOn;
            }
        }

        private async Task SendAnalytics(string action)
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Tray, action,
                "file_protection_card"));
        }

        private void HandleLanguageChanged(object sender, EventArgs args)
        {
            UpdatePauseDuration(_pauseDuration);
            PauseElementList.Clear();
            FillPauseEntries();
            UpdateDefaultPauseValue();
        }
        
        public void Dispose()
        {
            // Unsubscribes from the language-changed callback that was registered in the
            // constructor.
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }
    }
}
