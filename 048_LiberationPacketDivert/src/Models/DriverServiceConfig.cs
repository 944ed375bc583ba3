/*
 * Groups service registration settings into a mutable value type filled by one constructor.
 * Because it is a struct, it is copied on assignment, so changing a property on a copy leaves the
 * original untouched.
 */
using Vanara.PInvoke;

namespace Liberation.PacketDivert.Models
{
    public struct DriverServiceConfig
    {
        #region Constructor

        /// <summary>
        /// Stores each argument as given, without any validation, so null strings or a null
        /// dependency array pass straight through.
        /// </summary>
        public DriverServiceConfig(string name, string displayName, uint access, AdvApi32.ServiceTypes type, AdvApi32.ServiceStartType startType, AdvApi32.ServiceErrorControlType errorControlType, string sysPath, string loadOrderGroup, string[] dependencies)
        {
            Name = name;
            DisplayName = displayName;
            Access = access;
            Type = type;
            StartType = startType;
            ErrorControlType = errorControlType;
            SysPath = sysPath;
            LoadOrderGroup = loadOrderGroup; 
            Dependencies = dependencies;
        }

        #endregion

        #region Properties

        #region Name

        public string Name { get; set; }

        #endregion

        #region DisplayName

        public string DisplayName { get; set; }

        #endregion

        #region Access

        /// <summary>
        /// Kept as a raw unsigned mask rather than a typed enum, so any combination of bits is
        /// accepted.
        /// </summary>
        public uint Access { get; set; }

        #endregion

        #region Type

        public AdvApi32.ServiceTypes Type { get; set; }

        #endregion

        #region StartType

        public AdvApi32.ServiceStartType StartType { get; set; }

        #endregion

        #region ErrorControlType

        public AdvApi32.ServiceErrorControlType ErrorControlType { get; set; }

        #endregion

        #region SysPath

        public string SysPath { get; set; }

        #endregion

        #region LoadOrderGroup

        public string LoadOrderGroup { get; set; }

        #endregion

        #region Dependencies

        /// <summary>
        /// Struct copies share this array reference rather than copying it, so changes to its
        /// elements show through every copy.
        /// </summary>
        public string[] Dependencies { get; set; }

        #endregion

        #endregion
    }
}
