/*
 * String constants naming the events the settings screens log. Each value is built with nameof, so
 * renaming a constant also renames the logged event.
 */
namespace LorbeRel.Application.ViewModels.Settings;

/// <summary>
/// User-journey event names the settings screens log; each value is the event's name.
/// </summary>
public static class UserJourney
{
    /// <summary>
    /// The nested class groups the settings events, so callers write
    /// UserJourney.Settings.GeneralSettingsSelected and the like. New settings events belong here
    /// to keep that path.
    /// </summary>
    public static class Settings
    {
        public const string GeneralSettingsSelected = nameof(GeneralSettingsSelected);
        public const string ConnectionSettingsSelected = nameof(ConnectionSettingsSelected);
        public const string LaunchOnStartupToggledOn = nameof(LaunchOnStartupToggledOn);
        public const string LaunchOnStartupToggledOff = nameof(LaunchOnStartupToggledOff);
        public const string StartMinimizedToggledOn = nameof(StartMinimizedToggledOn);
        public const string StartMinimizedToggledOff = nameof(StartMinimizedToggledOff);
        public const string ShowNotificationsToggledOn = nameof(ShowNotificationsToggledOn);
        public const string ShowNotificationsToggledOff = nameof(ShowNotificationsToggledOff);
    }
}
