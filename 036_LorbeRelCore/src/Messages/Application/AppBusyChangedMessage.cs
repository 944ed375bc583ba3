/*
 * An immutable message carrying one busy flag; a default value reads as not busy.
 */
using System.Diagnostics.CodeAnalysis;

namespace LorbeRel.Core.Messages.Application
{
    [SuppressMessage("Usage", "CA2225:Operator overloads have named alternates")]
    public struct AppBusyChangedMessage
    {
        public AppBusyChangedMessage(bool isBusy)
        {
            IsBusy = isBusy;
        }

        public bool IsBusy { get; }
    }
}
