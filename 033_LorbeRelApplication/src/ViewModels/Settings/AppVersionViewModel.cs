/*
 * Exposes the entry assembly's version for a settings screen as a plain string plus two alternate
 * texts that spell out its four parts with localized labels. The constructor reads everything
 * once, so the properties never change afterward.
 */
using Caliburn.Micro;
using Liberation.Configuration;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.ViewModels.Settings
{
    public class AppVersionViewModel : Screen
    {
        public string AppVersion { get; }
        public string AppVersionAltText { get; }
        public string AppVersionInfoAltText { get; }

        public AppVersionViewModel(ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        {
            AppVersion = sandboxAssembliesCacheProvider.EntryAssemblyVersion();

            // Same spelled-out version text as AppVersionInfoAltText, followed by ". " and the
            // version title translation.
            AppVersionAltText = GetVersionAltText(sandboxAssembliesCacheProvider.EntryAssemblyVersionObject()) +
                ". " + Translations.AppVersionTitle;

            AppVersionInfoAltText = GetVersionAltText(sandboxAssembliesCacheProvider.EntryAssemblyVersionObject());
        }

        private static string GetVersionAltText(System.Version entryAssemblyVersion)
        {
            string version = Translations.FiendShieldSettingsPopupVersionLabel;
            string versionSeparator = Translations.DiscourageBrokerUserVersionSeparator;

            return $"{version}, {entryAssemblyVersion.Major} {versionSeparator} {entryAssemblyVersion.Minor} {versionSeparator} {entryAssemblyVersion.Build} {versionSeparator} {entryAssemblyVersion.Revision}";
        }
    }
}
