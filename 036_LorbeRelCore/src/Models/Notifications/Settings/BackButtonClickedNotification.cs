/*
 * Marker event with no data for a settings back-button click.
 */
namespace LorbeRel.Core.Models.Notifications.Settings;

public sealed class BackButtonClickedNotification: Event
{
}
