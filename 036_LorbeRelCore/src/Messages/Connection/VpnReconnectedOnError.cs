using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Connection
{
    /// <summary>
    /// Published when the service reconnects after an error while connected; carries the error text.
    /// </summary>
    public sealed class VpnReconnectedOnError : IEvent
    {
        public VpnReconnectedOnError(string errorText)
        {
            ErrorText = errorText;
        }

        public string ErrorText { get; }
    }
}
