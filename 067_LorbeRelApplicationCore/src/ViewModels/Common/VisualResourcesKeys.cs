/*
 * Holds string keys used to look up visual resources such as icons and drawing groups.
 */
namespace LorbeRel.Application.Core.ViewModels.Common
{
    /// <summary>
    /// Each value is the key that gets looked up, not the constant's name. Because these are const,
    /// callers compile the value in, so changing a value needs dependent assemblies rebuilt.
    /// </summary>
    public static class VisualResourcesKeys
    {
        public const string LocationsIconNotConnectedVisual = "LocationsIconNotConnectedVisual";
        public const string LocationsIconConnectedVisual = "LocationsIconConnectedVisual";
        public const string ThreatProtectionIconEnabledVisual = "ThreatProtectionIconEnabledVisual";
        public const string ThreatProtectionIconDisabledVisual = "ThreatProtectionIconDisabledVisual";
        /// <summary>
        /// The key value differs from the constant name, "SecurityScoreVisual" without "Icon", so
        /// renaming the constant does not change the lookup.
        /// </summary>
        public const string SecurityScoreIconVisual = "SecurityScoreVisual";
        public const string SecurityScoreIconVisualPercentagesIncomplete = "SecurityScoreVisualPercentagesIncomplete";
        /// <summary>
        /// The value omits "Invite", so the resource key is "ReferAFriendDrawingGroup".
        /// </summary>
        public const string ReferAFriendInviteDrawingGroup = "ReferAFriendDrawingGroup";
        public const string CalendarDrawingGroup = "CalendarDrawingGroup";
        public const string GiftDrawingGroup = "GiftDrawingGroup";
        public const string CircledQuestionMarkDrawingGroup = "CircledQuestionMarkDrawingGroup";
        public const string ThreatProtectionOnboardingMalware = "ThreatProtectionOnboardingMalware";
        public const string ThreatProtectionOnboardingTrackers = "ThreatProtectionOnboardingTrackers";
        public const string ThreatProtectionOnboardingAds = "ThreatProtectionOnboardingAds";
        public const string ThreatProtectionOnboardingFiles = "ThreatProtectionOnboardingFiles";
        public const string MeshnetIconEnabledVisual = "MeshnetIconEnabledVisual";
        public const string MeshnetIconDisabledVisual = "MeshnetIconDisabledVisual";
        public const string CircledInfoDrawingGroup = "CircledInfoDrawingGroup";
        public const string SettingsIconGeometry = "SettingsIconGeometry";
        public const string SettingsIconVisual = "SettingsIconVisual";
    }
}
