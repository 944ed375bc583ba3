/*
 * Event data with no fields; the event itself is the only information.
 */
namespace Melranex.WiFiSec.EventArgs
{
    public class ConnectedEventArgs : System.EventArgs
    {
    }
}
