/*
 * Asks the authenticator for the current user and turns the outcome into notifications. A
 * successful result raises UserChanged with the returned user, and an empty result publishes a
 * login error event on the UI thread.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Authentication;
using LorbeRel.Core.Messages.Login;
using LorbeRel.Core.Models.Authentication;
using LorbeRel.Core.Models.Users;
using LorbeRel.Logging;
using ILog = LorbeRel.Logging.Abstractions.ILog;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.Services.Shell
{
    public class Onboarding
    {
        private readonly IAuthenticator _authenticator;
        private readonly IUserTokenProvider _userTokenProvider;
        private readonly IEventFacade _eventFacade;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public event EventHandler<UserEventArgs>? UserChanged;

        public Onboarding(IAuthenticator authenticator, IUserTokenProvider userTokenProvider, IEventFacade eventFacade)
        {
            _authenticator = authenticator;
            _userTokenProvider = userTokenProvider;
            _eventFacade = eventFacade;
        }

        public async Task<CurrentUserResult> Authenticate()
        {
            _log.Info($"Onboarding authenticate called.");

            var result = await _authenticator.GetCurrentUser();
            if (result.Success)
            {
                _log.Info("Onboarding authenticate successful");
                UserChanged?.Invoke(this, new UserEventArgs(result.User));
            }
            else if (result.ResultType == ApiResultType.EmptyResult)
            {
                // The publish is not awaited. A failure of any other type raises no event, and the
                // caller gets the result back in every case.
                _eventFacade.PublishOnUIThreadAsync(new LoginErrorEvent(ApiResultType.EmptyResult));
            }

            return result;
        }
    }
}
