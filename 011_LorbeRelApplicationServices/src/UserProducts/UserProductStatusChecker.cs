/*
 * Fetches the current product statuses from the status provider and logs the evrilix flags at
 * debug level. It then publishes them through the event facade as a UserProductsUpdated event,
 * which handlers such as the initiator use to retune their schedule.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.UserProduct;
using LorbeRel.Core.Interfaces;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.UserProducts;

public class UserProductStatusChecker : IUserProductStatusChecker
{
    private readonly IUserProductsStatusProvider _productsStatusProvider;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<UserProductStatusChecker> _logger;

    public UserProductStatusChecker(
        IUserProductsStatusProvider productsStatusProvider,
        IEventFacade eventFacade,
        ILogger<UserProductStatusChecker> logger)
    {
        _productsStatusProvider = productsStatusProvider;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task UpdateUserProductStatus(CancellationToken ct)
    {
        var userProductStatus = await _productsStatusProvider.GetProductStatuses();

        // Only a null result is guarded here, so the three logged values are null when nothing
        // came back.
        _logger.LogDebug(
            "evrilix: usedOnce: {IsUsed}, isMasterPasswordSet: {IsMasterPassword}, isPaid: {IsPaid}",
            userProductStatus?.EvriLixProductStatus.IsUsedOnce,
            userProductStatus?.EvriLixProductStatus.IsMasterPasswordSet,
            userProductStatus?.EvriLixProductStatus.IsPaid);

        // A null result raises no event, so handlers only ever receive real statuses.
        if (userProductStatus is not null)
        {
            await _eventFacade.PublishAsync(new UserProductsUpdated(userProductStatus), ct).ConfigureAwait(false);
        }
    }
}
