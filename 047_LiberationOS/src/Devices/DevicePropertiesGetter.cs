using System;
using System.Security.Cryptography;
using System.Linq;
using System.Text;

/// <summary>
/// The Liberation.OS.Devices namespace contains types that enable a .NET Core Standard application to gather information about a device
/// </summary>
namespace Liberation.OS.Devices
{
    /// <summary>
    /// The DevicePropertiesGetter class abstracts information that can be gathered about a device on which a program runs
    /// <example>
    /// string info = "OS: " + OsVersionFetcher.GetOperatingSystem() + "\r\nManufacturer: " + DevicePropertiesGetter.Manufacturer() + "\r\nModel: " + DevicePropertiesGetter.Model() + "\r\nCPUId: " + DevicePropertiesGetter.CpuId() + "\r\nMotherboardId: " + DevicePropertiesGetter.MotherboardId();
    /// </example>
    /// </summary>
    public class DevicePropertiesGetter
    {
        /// <summary>
        /// The Manufacturer method returns the name of entity or business which is responsible for mounting with the lot of components to form operational device
        /// <example>
        /// DevicePropertiesGetter.Manufacturer()
        /// </example>
        /// </summary>
        /// <returns>The name of manufacturer</returns>
        public static string Manufacturer()
        {
            return GetValueFromManagement("Win32_ComputerSystem", "Manufacturer");
        }
        /// <summary>
        /// The Model method returns the name of device model to differentiate similar products of a type from each other
        /// <example>
        /// DevicePropertiesGetter.Model()
        /// </example>
        /// </summary>
        /// <returns>The name of device model</returns>
        public static string Model()
        {
            return GetValueFromManagement("Win32_ComputerSystem", "Model");
        }
        /// <summary>
        /// The CpuId method returns a CPU identifier which is a piece of hardware responsible for carrying out the computers instructions
        /// <example>
        /// DevicePropertiesGetter.CpuId()
        /// </example>
        /// </summary>
        /// <returns>The identifier of CPU</returns>
        public static string CpuId()
        {
            return GetValueFromManagement("Win32_Processor", "ProcessorId");
        }
        
        /// <summary>
        /// All four properties are read through this one helper, so every value in the fingerprint
        /// comes from the same query path.
        /// </summary>
        private static string GetValueFromManagement(string componentName, string fieldName)
        {
            return WmiQuery.GetValueFromManagement(componentName, fieldName);
        }

        /// <summary>
        /// The MotherboardId method returns an identifier of a motherboard which interconnects basic components of the computer and can be reffered to as a system board
        /// <example>
        /// DevicePropertiesGetter.MotherboardId()
        /// </example>
        /// </summary>
        /// <returns>The identifier of motherboard</returns>
        public static string MotherboardId()
        {
            // The value is the board serial number as the firmware reports it. Different boards
            // may report the same placeholder serial, so the fingerprint cannot rely on this field
            // alone.
            return GetValueFromManagement("Win32_BaseBoard", "SerialNumber");
        }

        /// <summary>
        /// The DeviceFingerPrint returns <see cref="Guid"/> identifing a given device where Liberation.OS is currently running. It merges four properties: motherboard id, cpu id, manufacturer and model of a device to build a message passed to <see cref="StringToGuid(string)"/> to trascend it to <see cref="Guid"/>.
        /// <example>
        /// var fingerPrint = DevicePropertiesGetter.DeviceFingerPrint();
        /// </example>
        /// </summary>
        /// <returns>The identifier of the device</returns>
        public static Guid DeviceFingerPrint()
        {
            // The labels and commas keep fields from running into each other, so a value moving
            // from one property to the next still changes the hash. Order and labels must stay
            // exactly as they are, or every machine gets a new fingerprint.
            return StringToGuid(String.Concat("mf:", Manufacturer(), ",model:", Model(), ",mb:", MotherboardId(),",pid:", CpuId()));
        }


        /// <summary>
        /// The same input always gives the same Guid, which is what keeps the fingerprint stable
        /// between runs on one machine.
        /// </summary>
        private static Guid StringToGuid(string value)
        {
            // Create a new SHA1 hasher.  
            using(SHA1 md5Hasher = SHA1.Create())
            {
                // Convert the input string to a byte array and compute the hash.  
                byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(value));  

                // SHA-1 yields 20 bytes and the Guid constructor requires exactly 16, so only the
                // first 16 are kept; the last 4 never affect the result. The version and variant
                // bits are not set, so the value is not a standards-conforming name-based Guid.
                return new Guid(data.Take(16).ToArray());
            }            
        }
    }
}
