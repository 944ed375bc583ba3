/*
 * Serves the app's settings calls over the pipe by handing each to a collaborator: settings are
 * mapped and written to the settings store, a new token is published as a message to the
 * mediator's handlers, and the Firefox question is answered by the close detector. The first two
 * answer Success once their work returns; none catches exceptions, so a failure in the mapper,
 * store, handlers or detector reaches the caller instead of an Error answer.
 */
using AutoMapper;
using MediatR;
using Melranex.Communication.Ipc.Annotations;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Interfaces.Settings;
using ThreatProtectionService.Core.Messages;
using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Api.Ipc;

/// <summary>
/// The settings calls the app makes over the service's pipe; the same work SettingsServer does over gRPC.
/// </summary>
public class SettingsIpc : ISettingsIpc, IGrpcService<ISettingsIpc>
{
    private readonly IThreatProtectionSettingsStore _settingsStore;
    private readonly IFirefoxCloseDetector _firefoxCloseDetector;
    private readonly IMediator _mediator;
    private readonly IMapper _mapper;

    public SettingsIpc(IThreatProtectionSettingsStore settingsStore, IMediator mediator, IMapper mapper, IFirefoxCloseDetector firefoxCloseDetector)
    {
        _settingsStore = settingsStore;
        _mediator = mediator;
        _mapper = mapper;
        _firefoxCloseDetector = firefoxCloseDetector;
    }

    public Task<CommandResponseDto> SetThreatProtectionSettings(ThreatProtectionSettingsDto protectionSettings)
    {
        // Mapping and the store update run synchronously before the task is created, so a throw
        // here surfaces to the caller directly.
        _settingsStore.Update(_mapper.Map<ThreatProtectionSettingsDto, ThreatProtectionSettings>(protectionSettings));
        return Task.FromResult(new CommandResponseDto { State = ResponseState.Success });
    }

    public async Task<CommandResponseDto> UpdateToken(string accessToken)
    {
        // Awaiting Publish means Success is sent only after the mediator's handlers for the
        // message have run.
        await _mediator.Publish(new SetTokenMessage { Token = accessToken });
        return new CommandResponseDto { State = ResponseState.Success };
    }

    /// <summary>
    /// The detector answers synchronously; the result is wrapped in a finished task to fit the
    /// async contract.
    /// </summary>
    public Task<bool> FirefoxForUserShouldBeClosed(string userName, string domainName) =>
        Task.FromResult(_firefoxCloseDetector.CloseIsRequired(userName, domainName));
}
