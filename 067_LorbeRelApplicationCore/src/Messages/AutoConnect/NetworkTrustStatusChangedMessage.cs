/*
 * Message reporting whether a network trust status change is currently in progress; the flag is
 * fixed at construction.
 */
namespace LorbeRel.Application.Core.Messages.AutoConnect
{
    public struct NetworkTrustStatusChangedMessage
    {
        public bool IsStatusCurrentlyChanging { get; }

        public NetworkTrustStatusChangedMessage(bool isStatusCurrentlyChanging)
        {
            IsStatusCurrentlyChanging = isStatusCurrentlyChanging;
        }
    }
}
