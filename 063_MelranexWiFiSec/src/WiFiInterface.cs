using System;

namespace Melranex.WiFiSec
{
    /// <summary>
    /// A WiFi adapter, known by the id the scanner's per-interface calls take.
    /// </summary>
    public class WiFiInterface
    {
        public Guid Id { get; set; }
    }
}
