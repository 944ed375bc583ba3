/*
 * Wraps the breach-scanner subscription endpoints as three authorized HTTP calls. Each call is
 * built with HttpRequestCommandFactory, marked WithErrorResponse and run through the injected
 * request processor. Each method reduces the processor's result to one plain value, either the
 * deserialized contract in Data or the IsSuccess flag, so callers never handle the result object
 * itself.
 */
using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace LorbeRel.Infrastructure.Api;

public class UcpDarkWebMonitorApiClient(IHttpRequestProcessor httpRequestProcessor) : LorbeRel.Core.Interfaces.UcpDarkWebMonitor.IUcpDarkWebMonitorApiClient
{
    /// <summary>
    /// Posts a body with primary_user set to true and returns the result's Data, which the nullable
    /// return type allows to be null; the adapter treats any non-null contract as success.
    /// </summary>
    public async Task<DarkWebMonitorSubscriptionContract?> TryCreatePrimarySubscription()
    {
        HttpRequestCommand request = HttpRequestCommandFactory.CreateAuthorized(
                "v1/breach-scanner/subscriptions",
                HttpMethod.Post)
            .WithObjectBody(new
            {
                primary_user = true
            })
            .WithErrorResponse();

        HttpRequestResult<DarkWebMonitorSubscriptionContract> result = await httpRequestProcessor
            .Execute<DarkWebMonitorSubscriptionContract>(request)
            .ConfigureAwait(false);

        return result.Data;
    }

    /// <summary>
    /// Posts with no body and reports only whether the request succeeded; no response content is
    /// read.
    /// </summary>
    public async Task<bool> TryEnableSubscriptions()
    {
        HttpRequestCommand request = HttpRequestCommandFactory.CreateAuthorized(
                "v1/breach-scanner/subscriptions/enable",
                HttpMethod.Post)
            .WithErrorResponse();

        HttpRequestResult result = await httpRequestProcessor.Execute(request).ConfigureAwait(false);
        return result.IsSuccess;
    }
    

    /// <summary>
    /// Reads the summary with a GET; DarkWebMonitorApiAdapter rejects a summary whose subscriptions
    /// or email block is missing.
    /// </summary>
    public async Task<DarkWebMonitorSubscriptionSummaryContract?> GetSubscriptionSummary()
    {
        HttpRequestCommand request = HttpRequestCommandFactory.CreateAuthorized(
                "v1/breach-scanner/subscriptions/summary",
                HttpMethod.Get)
            .WithErrorResponse();

        HttpRequestResult<DarkWebMonitorSubscriptionSummaryContract> result = await httpRequestProcessor
            .Execute<DarkWebMonitorSubscriptionSummaryContract>(request)
            .ConfigureAwait(false);

        return result.Data;
    }
}
