using System;
using System.Net;
using LorbeRel.Nat.Entities;

namespace LorbeRel.Nat.Mapping
{
    /// <summary>
    /// Settings and callbacks the host sets on the builder; the handlers read them on every
    /// packet, so a change applies to the running NAT at once.
    /// </summary>
    public class RoutingOptions
    {
        public MelranexLogLevel LogLevel { get; set; } = MelranexLogLevel.Info;

        public Action<MelranexLogLevel, string> OnLogAction { get; set; } = (level, text) => { };

        /// <summary>
        /// When false, only sources in RouteMapping.Clients are translated.
        /// </summary>
        public bool ShouldAcceptAllClients { get; set; }

        /// <summary>
        /// Picks the packets whose handling is logged; none by default.
        /// </summary>
        public Func<TargetInterface, IpPortPair, bool> DoLogPacket { get; set; } = (targetInterface, packet) => false;

        public Action<IPAddress> OnClientConnected { get; set; }

        public Action<IPAddress> OnClientDisconnected { get; set; }

        public bool ShouldLog(MelranexLogLevel level) => level >= LogLevel;

        public void Log(string text, MelranexLogLevel level)
        {
            if (ShouldLog(level))
            {
                OnLogAction?.Invoke(level, text);
            }
        }
    }

    /// <summary>
    /// Rises with severity; Silent is above every message level.
    /// </summary>
    public enum MelranexLogLevel
    {
        Spam,
        Trace,
        Debug,
        Info,
        Information = Info,
        Warning,
        Error,
        Silent
    }
}
