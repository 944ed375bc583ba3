namespace Liberation.PacketDivert.Models
{
    public interface IPacketDivertManagerConfiguration
    {
        bool ReleaseDriverAfterEveryAction { get; set; }

        bool DriverHealEnabled { get; set; }

        string DriverSysPath { get; set; }
    }

    public static class PacketDivertManagerConfiguration
    {
        /// <summary>
        /// A new default configuration on every read, so a caller that changes it changes only
        /// its own copy.
        /// </summary>
        public static PacketDivertManagerDefaultConfiguration Default => new PacketDivertManagerDefaultConfiguration();
    }
}
