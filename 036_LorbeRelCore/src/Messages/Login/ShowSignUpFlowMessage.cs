/*
 * Declares a sealed message class with no fields, so an instance carries no data beyond its type.
 */
namespace LorbeRel.Core.Messages.Login
{
    public sealed class ShowSignUpFlowMessage
    {
        public ShowSignUpFlowMessage()
        {
        }
    }
}
