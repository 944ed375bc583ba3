namespace LorbeRel.Core.Messages.Payments
{
    /// <summary>
    /// Shows subscribing flow message.
    /// </summary>
    public sealed class ShowSubscribingFlowMessage
    {
    }
}
