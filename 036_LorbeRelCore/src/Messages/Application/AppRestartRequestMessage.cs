/*
 * An empty message whose type alone signals a restart request.
 */
namespace LorbeRel.Core.Messages.Application
{
    public class AppRestartRequestMessage
    {
        public AppRestartRequestMessage()
        {
        }
    }
}
