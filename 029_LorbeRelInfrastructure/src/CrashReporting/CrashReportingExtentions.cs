/*
 * Annotates a LorbeRelApiException with diagnostics about a failed API response and returns the
 * same instance, now changed. It strips the authorization and signature headers from the response
 * and from its request message. It records whether the body mentions the private key field and
 * whether each credential is blank, and then attaches the response itself.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Models.Users.Contracts;

namespace LorbeRel.Infrastructure.CrashReporting
{
    public static class CrashReportingExtentions
    {
        public static async Task<LorbeRelApiException> FormatValsaLiaEmptyPrivateKeyException(
            this LorbeRelApiException exception, HttpResponseMessage response, ServicesCredentials serviceCredentials)
        {
            var exceptionToReturn = exception;
            // The headers are removed before the response is stored at the end, so the stored
            // object no longer carries them.
            response.Headers.Remove("Authorization");
            response.RequestMessage.Headers.Remove("Authorization");
            response.Headers.Remove("X-Authorization");
            response.Headers.Remove("X-Signature");
            response.Headers.Remove("X-Host-Signature");
            response.RequestMessage.Headers.Remove("X-Authorization");
            response.RequestMessage.Headers.Remove("X-Signature");
            response.RequestMessage.Headers.Remove("X-Host-Signature");

            var content = await response.Content.ReadAsStringAsync();
            exceptionToReturn.AdditionalContent
                .Add("NL_KEY_EXISTS", content.Contains("valsalia_private_key"));
            // Only "empty" or "not_empty" is recorded; whitespace-only counts as empty, and the
            // credential values themselves are never added.
            exceptionToReturn.AdditionalContent
                .Add("NL_KEY",
                    string.IsNullOrWhiteSpace(serviceCredentials.ValsaLiaPrivateKey) ? "empty" : "not_empty");
            exceptionToReturn.AdditionalContent.Add("USER",
                string.IsNullOrWhiteSpace(serviceCredentials.Username) ? "empty" : "not_empty");
            exceptionToReturn.AdditionalContent.Add("PSW",
                string.IsNullOrWhiteSpace(serviceCredentials.Password) ? "empty" : "not_empty");
            // The indexer overwrites any existing ResponseContent entry. The whole
            // HttpResponseMessage is stored, not the string read above.
            exceptionToReturn.AdditionalContent["ResponseContent"] = response;
            return exceptionToReturn;
        }
    }
}
