/*
 * Declares browser-based login and registration entry points; only the login retry takes no
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login;

public interface IAuthenticationFlowService
{
    Task OpenLoginBrowser(CancellationToken cancellationToken);

    Task RetryOpenLoginBrowser();

    Task OpenRegisterBrowser(CancellationToken cancellationToken);
}
