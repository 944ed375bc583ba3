/*
 * Applies the app theme to the UI controls library and keeps it in the app settings, where it is
 * stored as the enum's name. Before the root view is shown, ThemeManager reads the stored name and
 * applies it. SetTheme maps the AppTheme to the library's theme type with AutoMapper, passes it to
 * the adapter, publishes a ThemeChangedMessage and then saves the theme.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Logging;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Services.Theming
{
    /// <summary>
    /// Message published after a theme is applied, carrying the AppTheme that was chosen.
    /// </summary>
    public struct ThemeChangedMessage
    {
        public AppTheme Theme { get; }

        public ThemeChangedMessage(AppTheme theme)
        {
            Theme = theme;
        }
    }

    /// <summary>
    /// Forwards the theme to the static ThemesController call behind the IThemeControllerAdapter
    /// interface.
    /// </summary>
    public class ThemeControllerWrapper : IThemeControllerAdapter
    {
        /// <inheritdoc />
        public void SetTheme(Melranex.UI.Controls.Theming.Themes theme)
        {
            Melranex.UI.Controls.Theming.ThemesController.SetTheme(theme);
        }
    }
    
    public class ThemeManager : IBeforeDisplayRootView, IAppEvent, IThemeManager
    {
        private readonly IThemeControllerAdapter _adapter;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;
        private readonly ICrashReporting _crashReporting;
        private readonly IMapper _mapper;
        private readonly Lazy<ILog> _log = new Lazy<ILog>(LogProvider.GetCurrentClassLogger);

        public ThemeManager(IAppSettingsManager appSettingsManager, ICrashReporting crashReporting, IThemeControllerAdapter adapter, IEventFacade eventFacade, IMapper mapper)
        {
            _appSettingsManager = appSettingsManager;
            _crashReporting = crashReporting;
            _adapter = adapter;
            _eventFacade = eventFacade;
            _mapper = mapper;
        }

        public async Task OnBeforeDisplayRootView()
        {
            // The theme applied here is the stored one, so StoreTheme finds no difference and
            // nothing is saved at startup.
            SetTheme(GetCurrentTheme());

            await Task.CompletedTask;
        }

        public void SetTheme(AppTheme theme)
        {
            try
            {
                _adapter.SetTheme(_mapper.Map<AppTheme, Melranex.UI.Controls.Theming.Themes>(theme));
                _eventFacade.PublishOnUIThreadAsync(new ThemeChangedMessage(theme));
                StoreTheme(theme);
            }
            catch (Exception e)
            {
                // An exception from the mapping, the adapter or starting the publish skips the
                // steps after it, including the save. It is reported and logged instead of being
                // thrown to the caller.
                _crashReporting.SendException(e);
                _log.Value.Error($"Failed to set theme [{theme}]", e);
            }
        }

        public AppTheme GetCurrentTheme()
        {
            return _appSettingsManager.Get().CurrentTheme.GetEnumValueByValueName<AppTheme>();
        }

        private void StoreTheme(AppTheme theme)
        {
            // Skips the save when the stored name already matches.
            if (GetCurrentTheme() != theme)
            {
                _appSettingsManager.Save(l => l.CurrentTheme = theme.ToString());
            }
        }
    }
}
