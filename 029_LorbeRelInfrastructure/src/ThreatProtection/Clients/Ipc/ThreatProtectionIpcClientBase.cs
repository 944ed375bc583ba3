using System;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Infrastructure.ThreatProtection.Exceptions;
using Melranex.Communication.Ipc.Annotations;
using Melranex.Communication.Ipc.Routing.Utils;
using Microsoft.Extensions.Options;
using ThreatProtection.Contracts.Ipc.Models;

namespace LorbeRel.Infrastructure.ThreatProtection.Clients.Ipc
{
    /// <summary>
    /// Calls one of the threat protection service's IPC contracts on the service's pipe, with the
    /// retry count, pause and per-call timeout of <see cref="ThreatProtectionServerIpcCallsSettings"/>.
    /// </summary>
    public abstract class ThreatProtectionIpcClientBase<TContract> where TContract : class
    {
        /// <summary>The pipe the threat protection service's IPC server listens on.</summary>
        public const string Channel = "dravirel-threatprotection-service";

        protected readonly ILog Log = LogProvider.GetCurrentClassLogger();
        private readonly ThreatProtectionServerIpcCallsSettings _settings;

        protected ThreatProtectionIpcClientBase(IOptions<ThreatProtectionServerIpcCallsSettings> settings)
        {
            _settings = settings.Value;
        }

        protected async Task<T> Call<T>(Func<TContract, Task<T>> call)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    // A new client each call: it is null while the service's pipe is not there.
                    var client = ClientUtilities.ChainedIpcClient<TContract>(Channel)
                                 ?? throw new ThreatProtectionConnectionToServiceFailedException($"The threat protection service's pipe {Channel} is not available");
                    return await call(client).WaitAsync(_settings.Timeout).ConfigureAwait(false);
                }
                catch (Exception e) when (attempt < _settings.RetryCount &&
                                          e is MelranexClientGrpcException or TimeoutException or ThreatProtectionConnectionToServiceFailedException)
                {
                    Log.Warn($"{typeof(TContract).Name} call failed (attempt {attempt + 1}): {e.Message}");
                    await Task.Delay(_settings.RetrySleep).ConfigureAwait(false);
                }
            }
        }

        protected async Task Command(Func<TContract, Task<CommandResponseDto>> call)
        {
            var response = await Call(call).ConfigureAwait(false);
            if (!response.IsSuccess)
            {
                Log.Warn(response.Error);
            }
        }
    }
}
