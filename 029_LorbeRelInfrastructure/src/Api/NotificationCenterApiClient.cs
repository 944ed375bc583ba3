/*
 * Builds one authorized POST carrying the app user id, runs it through the shared request
 * processor, and folds the processor's result into the app's Result type.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Functional;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// Asks the API, as the signed-in user, for the notification center's opt-in data of this app user
/// (the same request LorbeRelApiClient.GetOptInData makes).
/// </summary>
public class NotificationCenterApiClient(IHttpRequestProcessor httpRequestProcessor) : INotificationCenterApiClient
{
    public async Task<Result<OptIn>> GetOptInData(string appUserId, CancellationToken token = default)
    {
        HttpRequestCommand request = HttpRequestCommandFactory.CreateAuthorized("v1/notifications/tokens", HttpMethod.Post)
            .WithObjectBody(new OptInRequest(appUserId))
            .WithErrorResponse();

        HttpRequestResult<OptIn> result = await httpRequestProcessor.Execute<OptIn>(request, token).ConfigureAwait(false);

        // A success without data still counts as a failure. The message is the exception's, or
        // else the name of the error type, and a missing status code becomes 0.
        return result.IsSuccess && result.Data != null
            ? Result.Ok(result.Data)
            : Result.Fail<OptIn>(result.Exception?.Message ?? result.ErrorType.ToString(), (int?)result.StatusCode ?? 0);
    }
}
