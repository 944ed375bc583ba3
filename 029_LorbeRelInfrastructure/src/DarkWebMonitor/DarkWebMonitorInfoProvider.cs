using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.DarkWebMonitor;
using LorbeRel.Core.Models.DarkWebMonitor;

namespace LorbeRel.Infrastructure.DarkWebMonitor;

/// <summary>
/// The dark web monitor's subscriptions (the account's primary email and the additional ones) and
/// their breaches from the account API, with the signed-in user's token. The subscriptions and
/// breaches paths are those of the breach scanner calls; the additional-email, disable and
/// per-subscription acknowledge requests are inferred from the models (snake_case fields). A failed
/// read answers an empty list, which the manager takes as "nothing new"; a failed create or update
/// carries the API's status and error code.
/// </summary>
public class DarkWebMonitorInfoProvider : IDarkWebMonitorInfoProvider
{
    private const string SubscriptionsPath = "v1/breach-scanner/subscriptions";

    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public DarkWebMonitorInfoProvider(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<DarkWebMonitorSubscription[]> GetSubscriptions()
    {
        var subscriptionsTask = Execute<DarkWebMonitorSubscriptionCoreModel[]>(Command(SubscriptionsPath, HttpMethod.Get));
        var breachesTask = Execute<DarkWebMonitorBreachCoreModel[]>(Command("v1/breach-scanner/breaches", HttpMethod.Get));
        await Task.WhenAll(subscriptionsTask, breachesTask).ConfigureAwait(false);

        if (subscriptionsTask.Result.Data is not { } subscriptions || breachesTask.Result.Data is not { } breaches)
        {
            return Array.Empty<DarkWebMonitorSubscription>();
        }

        // Acknowledged breaches are archived, the others active.
        return subscriptions.ToDarkWebMonitorSubscriptions()
            .Select(subscription =>
            {
                var own = breaches.Where(b => b.SubscriptionID == subscription.Id).ToArray();
                subscription.ActiveBreaches = own.Where(b => !b.Acknowledged).Select(b => b.ToDarkWebMonitorBreach()).ToArray();
                subscription.ArchivedBreaches = own.Where(b => b.Acknowledged).Select(b => b.ToDarkWebMonitorBreach()).ToArray();
                return subscription;
            })
            .ToArray();
    }

    public async Task<bool> CreatePrimarySubscription(bool enabled) =>
        (await Execute<DarkWebMonitorSubscriptionCoreModel>(Command(SubscriptionsPath, HttpMethod.Post).WithObjectBody(new { enabled }))
            .ConfigureAwait(false)).Data is not null;

    public async Task<bool> TryAcknowledgeBreach(int sourceId, int subscriptionId) =>
        (await _httpRequestProcessor.Execute(
                Command($"v1/breach-scanner/breaches/{sourceId}/acknowledge", HttpMethod.Post).WithObjectBody(new { subscription_id = subscriptionId }))
            .ConfigureAwait(false)).IsSuccess;

    public Task<DarkWebMonitorSubscriptionActionResult> CreateAdditionalSubscription(bool isEnabled, string newEmail) =>
        ActionResult(Command(SubscriptionsPath, HttpMethod.Post).WithObjectBody(new { enabled = isEnabled, email = newEmail }));

    public Task<DarkWebMonitorSubscriptionActionResult> UpdateAdditionalSubscription(int id, bool enabled, string newEmail, string verificationCode) =>
        ActionResult(Command($"{SubscriptionsPath}/{id}", HttpMethod.Patch)
            .WithObjectBody(new { enabled, email = newEmail, verification_code = verificationCode }));

    public async Task DeleteAdditionalSubscription(int id) =>
        await _httpRequestProcessor.Execute(Command($"{SubscriptionsPath}/{id}", HttpMethod.Delete)).ConfigureAwait(false);

    public async Task<bool> EnableSubscriptions() =>
        (await _httpRequestProcessor.Execute(Command($"{SubscriptionsPath}/enable", HttpMethod.Post)).ConfigureAwait(false)).IsSuccess;

    public async Task<bool> DisableSubscriptions() =>
        (await _httpRequestProcessor.Execute(Command($"{SubscriptionsPath}/disable", HttpMethod.Post)).ConfigureAwait(false)).IsSuccess;

    private static HttpRequestCommand Command(string path, HttpMethod method) =>
        HttpRequestCommandFactory.CreateAuthorized(path, method).WithErrorResponse();

    private Task<HttpRequestResult<T>> Execute<T>(HttpRequestCommand command) => _httpRequestProcessor.Execute<T>(command);

    /// <summary>
    /// A subscription body is success; otherwise the API's error message and internal code (or the
    /// transport error, with no status) make the failure.
    /// </summary>
    private async Task<DarkWebMonitorSubscriptionActionResult> ActionResult(HttpRequestCommand command)
    {
        var result = await Execute<DarkWebMonitorSubscriptionCoreModel>(command).ConfigureAwait(false);
        return result.IsSuccess && result.Data is { } subscription
            ? DarkWebMonitorSubscriptionActionResult.Success(subscription)
            : DarkWebMonitorSubscriptionActionResult.Failure(
                result.ErrorResponse?.Message ?? result.Exception?.Message ?? result.ErrorType.ToString(),
                result.StatusCode ?? default(HttpStatusCode),
                result.ErrorResponse?.Code ?? 0);
    }
}
