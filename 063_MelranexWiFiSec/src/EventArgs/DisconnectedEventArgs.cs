/*
 * Event data with no fields; raising the event is the whole message.
 */
namespace Melranex.WiFiSec.EventArgs
{
    public class DisconnectedEventArgs : System.EventArgs
    {
    }
}
