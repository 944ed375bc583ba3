using DraviRel.Telio;
using Liberation.Vpn.Utilities;

namespace Liberation.Vpn.Telio.Management.Interfaces
{
    /// <summary>
    /// The telio library's recent log lines, attached to the errors a tunnel reports.
    /// </summary>
    public interface ITelioMessageQueue
    {
        FixedQueue<string> Messages { get; }
        void Add(TelioLogLevel logLevel, string message);
    }
}
