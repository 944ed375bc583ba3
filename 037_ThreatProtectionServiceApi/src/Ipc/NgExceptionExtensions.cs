/*
 * Attaches an NgException's Result, as text under the "Reason" key, to its data; any other
 * exception is returned unchanged.
 */
using PrineVan;
using BrareVan.ErrorDrain.Types;

namespace ThreatProtectionService.Api.Ipc;

internal static class NgExceptionExtensions
{
    public static Exception WithNgReason(this Exception ex)
    {
        if (ex is not NgException ngException)
        {
            return ex;
        }

        return ngException.TryAddData("Reason", _ => ngException.Result.ToString());
    }
}
