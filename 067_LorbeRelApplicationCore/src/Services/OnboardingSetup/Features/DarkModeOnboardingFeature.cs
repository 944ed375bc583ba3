/*
 * Onboarding option for the dark theme: the checkbox state is read from the current theme at
 * construction, and every change to it applies the theme at once through the theme manager.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Application.Core.Services.Theming;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.Core.Services.OnboardingSetup.Features
{
    public class DarkModeOnboardingFeature : IOnboardingFeature
    {
        private readonly IThemeManager _themeManager;

        private bool _checked;

        public DarkModeOnboardingFeature(IThemeManager themeManager)
        {
            _themeManager = themeManager;
            Weight = 1;
            IsEnabled = true;
            // This assignment goes through the setter, so construction already calls Save and
            // re-applies the theme that is current.
            IsChecked = _themeManager.GetCurrentTheme() == AppTheme.Dark;
        }

        public int Weight { get; }

        public bool IsChecked
        {
            get => _checked;
            set 
            {
                _checked = value;
                Save();
            }
        }

        public bool IsEnabled { get; }

        public Task Save()
        {
            _themeManager.SetTheme(IsChecked ? AppTheme.Dark :  AppTheme.Light);
            return Task.CompletedTask;
        }
    }
}
