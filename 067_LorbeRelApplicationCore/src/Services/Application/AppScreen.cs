/*
 * Caliburn Screen base that exposes ActivateAsync and DeactivateAsync as override points. They run
 * after the base lifecycle step, on activation and on every deactivation whether closing or not,
 * and both default to an already completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.Services.Application
{
    public abstract class AppScreen : Screen
    {
        public virtual Task ActivateAsync()
        {
            return Task.FromResult(true);
        }

        internal virtual Task DeactivateAsync()
        {
            return Task.FromResult(true);
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);
            await ActivateAsync();
        }

        protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
        {
            await base.OnDeactivateAsync(close, cancellationToken);
            await DeactivateAsync();
        }
    }
}
