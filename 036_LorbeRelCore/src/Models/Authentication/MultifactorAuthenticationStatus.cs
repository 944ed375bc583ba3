namespace LorbeRel.Core.Models.Authentication
{
    /// <summary>
    /// Multifactor setting of the account; Unknown is zero and so is the default.
    /// </summary>
    public enum MultifactorAuthenticationStatus
    {
        Unknown,
        Enabled,
        Disabled,

        // Members the application's callers use
        On = Enabled
    }
}
