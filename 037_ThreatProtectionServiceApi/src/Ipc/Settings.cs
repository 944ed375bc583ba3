using MediatR;
using Melranex.Communication.Pipes.PubSub;
using Liberation.Configuration;
using ThreatProtection.Contracts;
using ThreatProtectionService.Core.Messages;
using Version = System.Version;

namespace ThreatProtectionService.Api.Ipc;

public class Settings : IDisposable
{
    private readonly IMediator _mediator;
    private readonly IQuery _query;
    private readonly ICommandTarget _command;

    public Settings(IMediator mediator, IQuery query, ICommandTarget command)
    {
        _mediator = mediator;
        _query = query;
        _command = command;

        _command.Add<SettingsCommands.UpdateToken>(UpdateToken);
        // The version query uses TryRegister, and Dispose unregisters the same request and reply
        // pair.
        _query.TryRegister<SettingsCommands.GetThreatProtectionVersion, Version>(GetThreatProtectionVersion);
    }

    /// <summary>
    /// Public so it can be called directly as well as through the pipe command.
    /// </summary>
    public async Task UpdateToken(SettingsCommands.UpdateToken token, CancellationToken ct)
    {
        // publishing on a task to not block the message from disconnecting from pipe server
        await Task.Run(async () => await _mediator.Publish(new SetTokenMessage { Token = token.AccessToken }));
    }

    private static async Task<Version> GetThreatProtectionVersion(SettingsCommands.GetThreatProtectionVersion _)
    {
        return await Task.Run(() =>
        {
            // Reads the entry assembly file, preferring ProductVersion over FileVersion.
            var versionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(SandboxAssembliesCache.EntryAssemblyLocation());
            var version = versionInfo.ProductVersion ?? versionInfo.FileVersion ?? string.Empty;
            // Text after the numeric part is dropped; version parsing throws when nothing numeric remains,
            // so an assembly without version info fails this query.
            var end = 0;
            while (end < version.Length && (char.IsDigit(version[end]) || version[end] == '.')) end++;
            return new Version(version.Substring(0, end).TrimEnd('.'));
        });
    }

    public void Dispose()
    {
        _command.Remove<SettingsCommands.UpdateToken>();
        _query.Unregister<SettingsCommands.GetThreatProtectionVersion, Version>();
    }
}
