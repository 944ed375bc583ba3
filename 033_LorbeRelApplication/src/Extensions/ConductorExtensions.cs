/*
 * Hooks a Caliburn.Micro one-active conductor's Activated and Deactivated events, so that its
 * active child and any children implementing IParentLifecycleAware follow the conductor's own
 * lifecycle. An optional fallback item becomes active when the conductor activates without an
 * active item. The same fallback is activated again after the conductor deactivates.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Extensions;

public static class ConductorExtensions
{
    public static void EnableActiveItemSynchronization<T>(this Conductor<T>.Collection.OneActive
        conductor, T? fallbackActiveItem = null) where T : class, IActivate, IDeactivate
    {
        SubscribeToActivation(conductor, fallbackActiveItem);
        SubscribeToDeactivation(conductor, fallbackActiveItem);
    }

    private static void SubscribeToActivation<T>(Conductor<T>.Collection.OneActive conductor, T? fallbackActiveItem)
        where T : class, IActivate, IDeactivate
    {
        conductor.Activated += (sender, args) =>
        {
            if (conductor.ActiveItem == null && fallbackActiveItem != null)
            {
                conductor.ActiveItem = fallbackActiveItem;
            }

            foreach (var child in conductor.Items.OfType<IParentLifecycleAware>())
            {
                // Neither these notifications nor the activation below are awaited. The handler
                // returns a completed task at once, so these calls run in no guaranteed order
                // relative to each other.
                child.OnParentActivateAsync(CancellationToken.None);
            }

            if (conductor.ActiveItem is { IsActive: false })
            {
                conductor.ActivateItemAsync(conductor.ActiveItem, CancellationToken.None);
            }

            return Task.CompletedTask;
        };
    }

    private static void SubscribeToDeactivation<T>(Conductor<T>.Collection.OneActive conductor, T? fallbackActiveItem)
        where T : class, IActivate, IDeactivate
    {
        // Unlike activation, this handler awaits each step in turn. It first deactivates the
        // active child, passing on whether the conductor closed, then activates the fallback, and
        // only then notifies the children.
        conductor.Deactivated += async (sender, args) =>
        {
            if (conductor.ActiveItem?.IsActive == true)
            {
                await conductor.DeactivateItemAsync(conductor.ActiveItem, args.WasClosed, CancellationToken.None);
            }

            if (fallbackActiveItem != null)
            {
                await conductor.ActivateItemAsync(fallbackActiveItem, CancellationToken.None);
            }

            foreach (var child in conductor.Items.OfType<IParentLifecycleAware>())
            {
                await child.OnParentDeactivateAsync(CancellationToken.None);
            }
        };
    }
}
