/*
 * Read-only view of the cached paid and active subscription flags.
 */
namespace LorbeRel.Application.Services.EvriLix;

public interface IEvriLixSubscriptionState
{
    bool IsPaid { get; }

    bool IsActive { get; }
}
