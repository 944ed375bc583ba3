/*
 * Startup step that shows onboarding and holds startup until it finishes. Execute asks the
 * initializer to start onboarding and returns false at once if none was shown. Otherwise it waits
 * on a shared TaskCompletionSource. Either completion event then resolves that source with true.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers
{
    internal class OnboardingScreenHandler : IStartupViewHandler, IEventHandler<ExpressOnboardingCompleted>, IEventHandler<OnboardingCompleted>
    {
        private readonly IOnboardingInitializer _onboardingInitializer;
        private readonly ILogger<OnboardingScreenHandler> _log;
        private TaskCompletionSource<bool>? _tcs;

        public OnboardingScreenHandler(
            IOnboardingInitializer onboardingInitializer,
            ILogger<OnboardingScreenHandler> log)
        {
            _onboardingInitializer = onboardingInitializer;
            _log = log;
        }

        public async Task<bool> Execute(CancellationToken cancellationToken = default)
        {
            _log.LogInformation("Starting Executing {name}", GetType().Name);

            if (!await _onboardingInitializer.Initiate())
            {
                _log.LogInformation("Finished Executing {name} due to onboarding not initialized", GetType().Name);
                return false;
            }
            // An earlier pending wait is cancelled before the field is replaced; otherwise its
            // caller would await a source that no event can reach.
            _tcs?.TrySetCanceled();
            // RunContinuationsAsynchronously keeps Execute's continuation from running inline
            // inside the event handler's TrySetResult call.
            _tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            // The callback reads the field when it fires, so it cancels whichever source is
            // current then; cancellation makes the await below throw instead of returning.
            cancellationToken.Register(() => _tcs?.TrySetCanceled());

            return await _tcs.Task.ConfigureAwait(false);
        }

        public Task Handle(ExpressOnboardingCompleted notification, CancellationToken cancellationToken)
        {
            // TrySetResult ignores a source already completed or cancelled, and the null check
            // covers an event arriving before any Execute.
            _tcs?.TrySetResult(true);
            _log.LogInformation("Finishing Executing {handler} due to {message}", GetType().Name, nameof(GetType));

            return Task.CompletedTask;
        }

        public Task Handle(OnboardingCompleted notification, CancellationToken cancellationToken)
        {
            _tcs?.TrySetResult(true);
            _log.LogInformation("Finishing Executing {handler} due to {message}", GetType().Name, nameof(GetType));

            return Task.CompletedTask;
        }
    }
}
