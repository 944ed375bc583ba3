/*
 * Carries no data, so only its type tells receivers anything.
 */
namespace LorbeRel.Core.Messages.CyberSec
{
    public class ShowCyberSecModalMessage
    {
        public ShowCyberSecModalMessage()
        {
        }
    }
}
