/*
 * Builds the three links of the updater connection: a client on the updater service's named pipe,
 * an RPC session obtained from that client, and a product server on that session. CreateClient
 * logs and returns null when no matching pipe is found, while the other two methods throw
 * ArgumentNullException on a null argument.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Communication.UpdateService.Product;
using Melranex.Communication.UpdateService.Service;
using LorbeRel.Infrastructure.Windows.Updater.Utils;

namespace LorbeRel.Infrastructure.Windows.Updater.Connection;

public class UpdateServiceConnectionFactory : IUpdateServiceConnectionFactory
{
    private readonly ILogger<UpdateServiceConnectionFactory> _logger;

    public UpdateServiceConnectionFactory(
        ILogger<UpdateServiceConnectionFactory> logger)
    {
        _logger = logger;
    }

    public IUpdateServiceIpcClient? CreateClient()
    {
        var pipeName = ServicePipeHelper.GetPipeName();
        if (pipeName is null)
        {
            _logger.LogError("Could not get pipe name for updater service");
            return null;
        }

        // The pipe name found by ServicePipeHelper is the only thing the client is given.
        return new UpdateServiceIpcClient(pipeName);
    }

    public async Task<RpcSession> CreateSession(IUpdateServiceIpcClient client)
    {
        if (client is null)
        {
            throw new ArgumentNullException(nameof(client));
        }

        // Any failure to get the session propagates to the caller, where the session manager's
        // Initialize catches it.
        return await client.GetSessionAsync();
    }

    public IProductIpcServer CreateServer(RpcSession session)
    {
        if (session is null)
        {
            throw new ArgumentNullException(nameof(session));
        }

        return new ProductIpcServer(session);
    }
}
