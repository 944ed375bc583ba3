/*
 * Reports whether the MFA feature is now enabled, as an immutable flag.
 */
namespace LorbeRel.Core.Messages.SecurityScore
{
    public struct MFAFeatureStateChangedMessage
    {
        public MFAFeatureStateChangedMessage(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public bool IsEnabled { get; }
    }
}
