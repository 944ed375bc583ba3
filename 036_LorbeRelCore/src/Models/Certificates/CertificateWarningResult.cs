namespace LorbeRel.Core.Models.Certificates;

/// <summary>
/// Outcome of a certificate warning shown to the user.
/// </summary>
public enum CertificateWarningResult
{
    Shown,
    Trust,
    DontTrust,

    // Members the application's callers use
    Accepted,
    Closed,
    Rejected
}
