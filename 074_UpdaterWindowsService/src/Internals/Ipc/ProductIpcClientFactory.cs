/*
 * Picks the IProductIpcClient the updater talks to, based on which sessions exist. Without a
 * BrareVanCenter session the product client is returned on its own; with one, the product client
 * is wrapped so that each event is also forwarded to BrareVanCenter. The product client is a real
 * ProductIpcClient when a product session exists, and otherwise a local replacement chosen by
 * interaction type.
 */
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using Melranex.Communication.Ipc.Core;
using Melranex.Communication.UpdateService.Interfaces;
using Melranex.Communication.UpdateService.BrareVanCenter.Interfaces;
using Melranex.Communication.UpdateService.BrareVanCenter.Product;
using Melranex.Communication.UpdateService.Product;
using Melranex.Communication.UpdateService.Utils;
using System;
using UpdaterWindowsService.Managers.Models;

namespace UpdaterWindowsService.Internals.Ipc
{
    internal class ProductIpcClientFactory
    {
        public static IProductIpcClient Create(
            string productName, RpcSession productSession, RpcSession securityCenterSession,
            InteractionType interactionType)
        {
            // Only the BrareVanCenter session decides between the plain and the wrapped client;
            // productSession may be null in either branch.
            if (securityCenterSession == null)
            {
                return CreateProductClient(productSession, interactionType);
            }

            return CreateSecurityCenterWrapperClient(productName, productSession, securityCenterSession,
                interactionType);
        }

        private static IProductIpcClient CreateSecurityCenterWrapperClient(
            string productName,
            RpcSession productSession, RpcSession securityCenterSession,
            InteractionType interactionType)
        {
            var productIpcClient = CreateProductClient(productSession, interactionType);
            var securityCenterClient = CreateBrareVanCenterClient(securityCenterSession);
            return new BrareVanCenterWrapperIpcClient(productName, productIpcClient, securityCenterClient);
        }

        private static IBrareVanCenterIpcClient CreateBrareVanCenterClient(RpcSession securityCenterSession)
        {
            // Falls back to the logging no-op client when no session is given.
            if (securityCenterSession == null)
            {
                _logger.Debug("Returning {Type} because BrareVanCenter is not connected",
                    nameof(EmptyBrareVanCenterIpcClient));
                return new EmptyBrareVanCenterIpcClient();
            }

            // IpcTools derives the endpoint from the session token, and the session itself is
            // passed along too.
            return new BrareVanCenterIpcClient(IpcTools.EndpointFromSession(securityCenterSession.Token),
                securityCenterSession);
        }

        private static IProductIpcClient CreateProductClient(RpcSession session, InteractionType interactionType)
        {
            // With a product session the interaction type is not consulted at all.
            if (session != null)
            {
                return new ProductIpcClient(IpcTools.EndpointFromSession(session.Token), session);
            }

            // Reached only without a product session. Interactive returns NullProductIpcClient and
            // logs at info level, Silent returns EmptyProductIpcClient and logs at debug level,
            // and any other enum value throws ArgumentOutOfRangeException.
            switch (interactionType)
            {
                case InteractionType.Interactive:
                    _logger.Info("Returning {Name} because session was null", nameof(NullProductIpcClient));
                    return new NullProductIpcClient();
                case InteractionType.Silent:
                    _logger.Debug("Returning {Type} because update is silent, no need to inform the product",
                        nameof(EmptyProductIpcClient));
                    return new EmptyProductIpcClient();
                default:
                    throw new ArgumentOutOfRangeException(nameof(interactionType), "Invalid interaction type");
            }
        }

        private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    }
}
