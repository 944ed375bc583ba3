using Vanara.PInvoke;

namespace Melranex.Utils.Drivers
{
    /// <summary>
    /// Assigning a copy duplicates the scalar and string fields, but the copy shares the same
    /// Dependencies array.
    /// </summary>
    public struct DriverServiceConfig
    {
        /// <summary>
        /// Stores each argument unchanged, with no validation, so null strings or arrays are kept
        /// as they are.
        /// </summary>
        public DriverServiceConfig(
            string name,
            string displayName,
            uint access,
            AdvApi32.ServiceTypes type,
            AdvApi32.ServiceStartType startType,
            AdvApi32.ServiceErrorControlType errorControlType,
            string sysPath,
            string loadOrderGroup,
            string[] dependencies)
        {
            Name = name;
            DisplayName = displayName;
            // Access is a raw access mask rather than one of the typed enums.
            Access = access;
            Type = type;
            StartType = startType;
            ErrorControlType = errorControlType;
            SysPath = sysPath;
            LoadOrderGroup = loadOrderGroup;
            // The caller's array reference is kept, so later changes to that array show up here.
            Dependencies = dependencies;
        }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public uint Access { get; set; }

        public AdvApi32.ServiceTypes Type { get; set; }

        public AdvApi32.ServiceStartType StartType { get; set; }

        public AdvApi32.ServiceErrorControlType ErrorControlType { get; set; }

        public string SysPath { get; set; }

        public string LoadOrderGroup { get; set; }

        public string[] Dependencies { get; set; }
    }
}
