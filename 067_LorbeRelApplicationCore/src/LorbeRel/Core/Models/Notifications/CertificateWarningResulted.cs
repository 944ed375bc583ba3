using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Models.Certificates;

namespace LorbeRel.Core.Models.Notifications;

/// <summary>
/// The untrusted-certificate warning was answered (accepted, rejected or closed).
/// </summary>
public sealed class CertificateWarningResulted(CertificateWarningResult result) : IEvent
{
    public CertificateWarningResult Result { get; } = result;
}
