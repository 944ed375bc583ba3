/*
 * Base view-model that keeps CurrentTheme in step with ThemeChangedMessage events. It assigns
 * through Caliburn's Set, so bound views are notified and can restyle. Messages arrive only once
 * the instance is subscribed to an event aggregator.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.ViewModels
{
    public abstract class ThemeAwareScreen : Screen, IHandle<ThemeChangedMessage>
    {
        private AppTheme _currentTheme;
        public AppTheme CurrentTheme
        {
            get => _currentTheme;
            set => Set(ref _currentTheme, value);
        }

        public Task HandleAsync(ThemeChangedMessage message, CancellationToken cancellationToken)
        {
            CurrentTheme = message.Theme;
            return Task.CompletedTask;
        }
    }
}
