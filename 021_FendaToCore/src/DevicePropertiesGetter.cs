/*
 * Reads hardware and operating system properties from WMI classes through GetValueFromManagement,
 * and combines several of them into a device attribute string and its SHA-1 fingerprint. Both
 * combined values are built lazily on first use and then reused for the life of the process, so
 * later hardware changes are not picked up.
 */
namespace FendaTo.Core;

using System;
using System.Management;

using Microsoft.Win32;

public static partial class DevicePropertiesGetter
{
    /// <summary>
    /// The format is mf:&lt;manufacturer&gt;,model:&lt;model&gt;,mb:&lt;board
    /// serial&gt;,pid:&lt;cpu id&gt;,mid:&lt;uuid&gt;. Field order matters because the fingerprint
    /// and FingerprintGenerator hash this exact text.
    /// </summary>
    private static readonly Lazy<string> DeviceAttributes = new(() =>
    {
        return "mf:" + Manufacturer()
               + ",model:" + Model()
               + ",mb:" + MotherboardId()
               + ",pid:" + CpuId()
               + ",mid:" + MachineId();
    });

    private static readonly Lazy<string> DeviceFingerprint =
        new(() => HashingString.GetHashSha1(DeviceAttributes.Value));

    public static string Manufacturer()
    {
        return GetValueFromManagement("Win32_ComputerSystem", "Manufacturer");
    }

    public static bool IsWindowsServer()
    {
        // Any ProductType other than "1" (workstation), including an empty result, returns true.
        return GetValueFromManagement("Win32_OperatingSystem", "ProductType") != "1";
    }

    public static string Model()
    {
        return GetValueFromManagement("Win32_ComputerSystem", "Model");
    }
    
    public static string CpuId()
    {
        return GetValueFromManagement("Win32_Processor", "ProcessorId");
    }
    
    public static string MachineId()
    {
        return GetValueFromManagement("Win32_ComputerSystemProduct", "UUID");
    }

    public static string OS()
    {
        return Environment.OSVersion.VersionString ?? "";
    }

    public static string TimeZone()
    {
        return TimeZoneInfo.Local.Id;
    }

    public static string MotherboardId()
    {
        return GetValueFromManagement("Win32_BaseBoard", "SerialNumber");
    }

    public static string GetDeviceAttributes()
    {
        return DeviceAttributes.Value;
    }

    public static string DeviceFingerPrint()
    {
        return DeviceFingerprint.Value;
    }

    public static string MainScreenResolution()
    {
        var width = GetValueFromManagement("Win32_VideoController", "CurrentHorizontalResolution");
        var height = GetValueFromManagement("Win32_VideoController", "CurrentVerticalResolution");

        // Joins width and height with an "x", so 1920 and 1080 give "1920x1080".
        return width + "x" + height;
    }
}
