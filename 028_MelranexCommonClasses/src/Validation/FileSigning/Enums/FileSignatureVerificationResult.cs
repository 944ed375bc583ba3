namespace Melranex.Common.Validation.FileSigning.Enums
{
    /// <summary>
    /// Outcome of the Authenticode check. The zero value means not checked, so a result nobody set
    /// never counts as valid.
    /// </summary>
    public enum FileSignatureVerificationResult
    {
        kNotChecked = 0,
        kOk = 1,
        ValidFileSignature_AllMelranexLockSigned_IssuedBySalesforce = kOk,
        kNoSignature = 2,
        kInvalidSignature = 3,
        /// <summary>
        /// The platform offers no Authenticode check (anything but Windows), so nothing is trusted.
        /// </summary>
        kNotVerifiable = 4
    }
}
