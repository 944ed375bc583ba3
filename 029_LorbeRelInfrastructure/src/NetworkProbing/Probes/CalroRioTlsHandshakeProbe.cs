/*
 * Writes CalroRioTlsHandshakeSuccessful into the shared ProbingResult, reading the server chosen
 * earlier by the recommended-servers probe. It does nothing when the feature flag is off or no
 * server was found, leaving the field null, which HasFailures does not count as a failure. The
 * private overload resolves the CalroRioTcp port, connects and performs the TLS handshake. Any
 * failure along the way, including a missing port, a timeout or a rejected certificate, becomes
 * false.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Infrastructure.Servers;

namespace LorbeRel.Infrastructure.NetworkProbing.Probes;

/// <summary>
/// Opens a TCP connection to the recommended server's CalroRio port and performs a TLS
/// handshake, which succeeds only when the chain ends at the pinned root.
/// </summary>
public sealed class CalroRioTlsHandshakeProbe : ICalroRioTlsHandshakeProbe, IProbe
{
    /// <summary>
    /// Thumbprint of the pinned root, compared ignoring case with the last element of the chain
    /// built for the server certificate.
    /// </summary>
    private const string MelranexRootCertThumbprint = "B0A21991007734F5E80C977DD295FFEFB5AD6229";

    private readonly ILogger<CalroRioTlsHandshakeProbe> _logger;
    private readonly IOptionsMonitor<LorbeRelFeatureConfig> _lorbeRelFeatureConfig;
    /// <summary>
    /// A single 5 second budget shared by the TCP connect and the TLS handshake, since both use one
    /// token source.
    /// </summary>
    private readonly TimeSpan _tcpConnectionTimeout;

    public CalroRioTlsHandshakeProbe(ILogger<CalroRioTlsHandshakeProbe> logger, IOptionsMonitor<LorbeRelFeatureConfig> lorbeRelFeatureConfig)
    {
        _logger = logger;
        _lorbeRelFeatureConfig = lorbeRelFeatureConfig;
        _tcpConnectionTimeout = TimeSpan.FromSeconds(5.0);
    }

    public async Task Probe(ProbingResult input)
    {
        if (!_lorbeRelFeatureConfig.CurrentValue.CalroRioTlsHandshakeProbeEnabled || input.RecommendedServer == null)
        {
            return;
        }

        ProbingResult probingResult = input;
        // The CalroRioTcp port is always the one tested, regardless of which protocol the app is
        // using.
        bool calroRioTlsHandshakeSuccessful = await Probe(input.RecommendedServer, VpnProtocol.CalroRioTcp).ConfigureAwait(continueOnCapturedContext: false);
        probingResult.CalroRioTlsHandshakeSuccessful = calroRioTlsHandshakeSuccessful;
    }

    private async Task<bool> Probe(Core.Models.Servers.Server server, VpnProtocol protocol)
    {
        try
        {
            // A null port means the server does not list this protocol, so the probe fails without
            // attempting any connection.
            int? protocolPort = server.GetProtocolPort(protocol);
            if (!protocolPort.HasValue)
            {
                _logger.LogInformation("CalroRio {Protocol} server port is not available", protocol);
                return false;
            }

            using TcpClient tcpClient = new TcpClient();
            using CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(_tcpConnectionTimeout);
            // Station must be a literal IP address; anything else makes IPAddress.Parse throw,
            // which lands in the catch and returns false.
            await tcpClient.ConnectAsync(IPAddress.Parse(server.Station), protocolPort.Value, cancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false);
            // The SslStream owns the TCP stream and disposes it, and every certificate is judged
            // only by the callback below.
            await using SslStream sslStream = new SslStream(tcpClient.GetStream(), leaveInnerStreamOpen: false, ValidateCalroRioServerCertificate);
            SslClientAuthenticationOptions sslClientAuthenticationOptions = new SslClientAuthenticationOptions
            {
                TargetHost = server.HostName
            };
            // Throws on timeout or when the callback rejects the chain, so reaching the return
            // means the handshake completed.
            await sslStream.AuthenticateAsClientAsync(sslClientAuthenticationOptions, cancellationTokenSource.Token).ConfigureAwait(continueOnCapturedContext: false);
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogInformation(ex, "CalroRio {Protocol} TCP/TLS handshake probe failed", protocol);
            return false;
        }
    }

    private static bool ValidateCalroRioServerCertificate(object? sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        // A null chain, an empty element list or a different root thumbprint all give false.
        return chain?.ChainElements.LastOrDefault()?.Certificate.Thumbprint.Equals(MelranexRootCertThumbprint, StringComparison.OrdinalIgnoreCase) ?? false;
    }
}
