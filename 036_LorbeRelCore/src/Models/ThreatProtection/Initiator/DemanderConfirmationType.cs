namespace LorbeRel.Core.Models.ThreatProtection.Initiator
{
    /// <summary>
    /// Kind of confirmation dialog to show: a yes/no choice or a single okay button.
    /// </summary>
    public enum DemanderConfirmationType
    {
        YesNoConfirmation,
        OkayConfirmation,

        // Members the application's callers use
        InfoMessage,
        SuccessInfo,
        Warning
    }
}
