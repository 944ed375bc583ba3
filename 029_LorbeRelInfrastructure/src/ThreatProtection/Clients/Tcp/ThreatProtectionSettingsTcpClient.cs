/*
 * Sends settings-related requests to the threat protection service over gRPC, taking a client from
 * the settings client factory on every call. Core settings are mapped to the protobuf request type
 * with AutoMapper, while the token and the user and domain pair are put into requests directly.
 * Each method catches every exception it meets. Boolean queries answer false on failure, and
 * commands log a warning or an error, so no exception from these calls reaches the caller.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Infrastructure.ThreatProtection.Grpc;
using LorbeRel.Infrastructure.ThreatProtection.Interfaces;
using ThreatProtectionSettings = LorbeRel.Core.Models.Settings.ThreatProtectionSettings;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Tcp
{
    public class ThreatProtectionSettingsTcpClient : IThreatProtectionSettingsTcpClient
    {
        private readonly IMapper _mapper;
        /// <summary>
        /// Logs under the fixed name "ThreatProtection" rather than a per-class logger.
        /// </summary>
        private readonly ILog _log = LogProvider.GetLogger("ThreatProtection");

        private readonly ISettingsClientFactory _clientFactory;

        public ThreatProtectionSettingsTcpClient(IMapper mapper, ISettingsClientFactory clientFactory)
        {
            _mapper = mapper;
            _clientFactory = clientFactory;
        }

        /// <summary>
        /// Reports whether the service answers its readiness check. Failures are logged only as
        /// warnings because false is a normal answer here.
        /// </summary>
        public async Task<bool> IsClientServerReady()
        {
            try
            {
                // No deadline is passed on this call, unlike the setters below, so the timeout
                // depends on the client defaults.
                var response = await _clientFactory.GetClient().IsReadyAsync(new Empty());
                // A null reply counts as not ready.
                return response?.IsReady ?? false;
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Warn("IsClientServerReady timeout.");
                return false;
            }
            catch (Exception e)
            {
                _log.WarnException("Failed set Threat protection settingsProvider", e);
                return false;
            }
        }

        public async Task SetThreatProtectionSettings(ThreatProtectionSettings settings)
        {
            try
            {
                // The mapping runs inside the try, so a mapping failure is logged the same way as
                // a failed call.
                var command = _mapper.Map<ThreatProtectionSettings, ThreatProtectionSettingsRequest>(settings);
                var response = await _clientFactory.GetClient().SetThreatProtectionSettingsAsync(
                    command, deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("SetThreatProtectionSettings timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed set Threat protection settingsProvider", e);
            }
        }

        public async Task UpdateToken(string token)
        {
            try
            {
                // The token is forwarded exactly as given; no check for null or empty is made
                // here.
                var response = await _clientFactory.GetClient().UpdateTokenAsync(new AccessToken
                {
                    Token = token
                },
                deadline: GrpcHelper.AsDeadline(3));
                if (!response.IsSuccess)
                {
                    _log.Warn(response.Error);
                }
            }
            catch (RpcException ex)  when (ex.StatusCode == StatusCode.DeadlineExceeded)
            {
                _log.Error("UpdateToken timeout.");
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed set new token", e);
            }
        }

        /// <summary>
        /// Asks the service whether Firefox must be closed for the given user on the given domain;
        /// any failure answers false.
        /// </summary>
        public async Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName)
        {
            try
            {
                var client = _clientFactory.GetClient();

                // This call also passes no deadline.
                var response = await client.FirefoxForUserShouldBeClosedAsync(new FirefoxForUserShouldBeClosedRequest
                {
                    DomainName = domainName,
                    UserName = userName,
                });
                // A null reply means no close is required.
                return response?.CloseIsRequired ?? false;
            }
            catch (Exception e)
            {
                _log.ErrorException("Failed to generate certificate", e);

                return false;
            }
        }
    }
}
