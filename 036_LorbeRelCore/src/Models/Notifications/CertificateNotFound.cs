/*
 * Event record carrying the raw bytes of a certificate that was not found.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications;

public sealed record CertificateNotFound(byte[] RawCertificateData) : IBaseEvent;
