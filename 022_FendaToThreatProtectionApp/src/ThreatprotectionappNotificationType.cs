/*
 * Enumerates two notification kinds with fixed numeric values: tray 0, pop-up 1.
 */
namespace FendaTo.ThreatProtectionApp
{
    public enum ThreatprotectionappNotificationType
    {
        ThreatprotectionappNotificationTypeTray = 0,
        ThreatprotectionappNotificationTypePopUp = 1,
    }
}
