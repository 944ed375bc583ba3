/*
 * Hooks into shutdown, but OnBeforeShutdown finishes at once, does no work and ignores its
 * cancellation token.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Infrastructure.Dns;

namespace LorbeRel.Infrastructure.Network;

public class QaNoNetEnvironmentVariableSetter
    : IBeforeShutdown
{
    public Task OnBeforeShutdown(CancellationToken ct)
    {
        return Task.CompletedTask;
    }
}
