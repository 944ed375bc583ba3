/*
 * Supplies the default manager settings: no driver release after each action, the heal option off,
 * and no driver path. Each property can be overridden after construction.
 */
namespace Liberation.PacketDivert.Models
{
    public class PacketDivertManagerDefaultConfiguration : IPacketDivertManagerConfiguration
    {
        #region Constructor

        public PacketDivertManagerDefaultConfiguration()
        {
        }

        #endregion

        #region Properties

        #region ReleaseDriverAfterEveryAction

        public bool ReleaseDriverAfterEveryAction { get; set; } = false;

        #endregion

        #region DriverHealEnabled

        public bool DriverHealEnabled { get; set; } = false;

        #endregion

        #region DriverSysPath

        /// <summary>
        /// Null is the default, meaning no path is configured here.
        /// </summary>
        public string DriverSysPath { get; set; } = null;

        #endregion

        #endregion
    }
}
