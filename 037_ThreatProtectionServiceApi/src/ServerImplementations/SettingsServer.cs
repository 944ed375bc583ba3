/*
 * Serves the settings gRPC contract. It answers a readiness probe, stores mapped threat protection
 * settings, publishes a new access token through MediatR, and asks the Firefox close detector
 * whether a user's browser must be closed. Every method completes synchronously with
 * Task.FromResult. None of them catch exceptions, so a failure in the store, mapper or detector
 * reaches the client as a gRPC error.
 */
using System.Threading.Tasks;
using AutoMapper;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using gRPCContracts;
using gRPCContracts.Common;
using MediatR;
using ThreatProtectionService.Api.Helpers;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Api.ServerImplementations
{
    public class SettingsServer : Settings.SettingsBase
    {
        private readonly IThreatProtectionSettingsStore _settingsStore;
        private readonly IFirefoxCloseDetector _firefoxCloseDetector;
        private readonly IMediator _mediator;
        private readonly IMapper _mapper;

        public SettingsServer(IThreatProtectionSettingsStore settingsStore, IMediator mediator, IMapper mapper, IFirefoxCloseDetector firefoxCloseDetector)
        {
            _settingsStore = settingsStore;
            _mediator = mediator;
            _mapper = mapper;
            _firefoxCloseDetector = firefoxCloseDetector;
        }

        public override Task<ReadyResponse> IsReady(Empty request, ServerCallContext context)
        {
            // Always true: the reply depends on no other component, so it only shows that the gRPC
            // server is answering.
            var result = new ReadyResponse { IsReady = true };
            return Task.FromResult(result);
        }

        public override Task<DefaultCommandResponse> SetThreatProtectionSettings(ThreatProtectionSettingsRequest request, ServerCallContext context)
        {
            var settings = _mapper.Map<ThreatProtectionSettingsRequest, ThreatProtectionSettings>(request);
            _settingsStore.Update(settings);

            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }

        public override Task<DefaultCommandResponse> UpdateToken(AccessToken request, ServerCallContext context)
        {
            // The Task returned by Publish is not awaited. Success is therefore returned before
            // the handlers are known to have finished, and a handler failure does not reach this
            // response.
            _mediator.Publish(new SetTokenMessage { Token = request.Token });

            return Task.FromResult(DefaultCommandResponseHelper.Success());
        }

        public override Task<FirefoxForUserShouldBeClosedResponse> FirefoxForUserShouldBeClosed(FirefoxForUserShouldBeClosedRequest request, ServerCallContext context)
        {
            // The detector is queried by user name together with domain name, and its boolean goes
            // straight into CloseIsRequired.
            var isUserRunning = _firefoxCloseDetector.CloseIsRequired(request.UserName, request.DomainName);
            var response = new FirefoxForUserShouldBeClosedResponse { CloseIsRequired = isUserRunning };

            return Task.FromResult(response);
        }
    }
}
