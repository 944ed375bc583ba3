/*
 * Caches the paid and active flags from the latest user-products update so other services can read
 * them without awaiting. Both stay false until the first UserProductsUpdated notification arrives,
 * and each update overwrites both together.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Services.UserProducts;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.Services.EvriLix;

public class EvriLixSubscriptionState : IEvriLixSubscriptionState, IUiEventHandler<UserProductsUpdated>
{
    public bool IsPaid { get; private set; }

    public bool IsActive { get; private set; }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        IsPaid = notification.UserProductStatus.EvriLixProductStatus.IsPaid;
        IsActive = notification.UserProductStatus.EvriLixProductStatus.IsActive;
        return Task.CompletedTask;
    }
}
