/*
 * Maps a meshnet device type to the icon shown for it, with a coloured set for online devices and
 * a grey set for offline ones. Callers either pick the set themselves through
 * SelectIconTypeForDevice or use the extension method when the device is known to be offline.
 */
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Core.Meshnet;

namespace LorbeRel.Application.ViewModels.Meshnet
{
    public static class MeshnetDeviceHelper
    {
        /// <summary>
        /// Extension form of the offline lookup; it always returns a grey icon, whatever the
        /// device's actual state.
        /// </summary>
        public static IconTypes ToIconTypeForOffline(this DeviceType deviceType)
        {
            return IconTypeForOfflineDevice(deviceType);
        }

        private static IconTypes IconTypeForOnlineDevice(DeviceType deviceType)
        {
            // Any type not listed here, including values added to DeviceType later, falls back to
            // the desktop icon.
            return deviceType switch
            {
                DeviceType.Tv => IconTypes.DeviceTv,
                DeviceType.Tablet => IconTypes.DeviceTablet,
                DeviceType.Server => IconTypes.DeviceServer,
                DeviceType.Phone => IconTypes.DevicePhone,
                DeviceType.Laptop => IconTypes.DeviceLaptop,
                DeviceType.Router => IconTypes.DeviceRouter,
                _ => IconTypes.DeviceDesktop,
            };
        }

        private static IconTypes IconTypeForOfflineDevice(DeviceType deviceType)
        {
            // Mirrors the online switch case for case, so both sets must be updated together when
            // a device type is added.
            return deviceType switch
            {
                DeviceType.Tv => IconTypes.DeviceTvGrey,
                DeviceType.Tablet => IconTypes.DeviceTabletGrey,
                DeviceType.Server => IconTypes.DeviceServerGrey,
                DeviceType.Phone => IconTypes.DevicePhoneGrey,
                DeviceType.Laptop => IconTypes.DeviceLaptopGrey,
                DeviceType.Router => IconTypes.DeviceRouterGrey,
                _ => IconTypes.DeviceDesktopGrey,
            };
        }

        public static IconTypes SelectIconTypeForDevice(bool isDeviceOnline, DeviceType deviceType)
        {
            return isDeviceOnline
                ? IconTypeForOnlineDevice(deviceType)
                : IconTypeForOfflineDevice(deviceType);
        }
    }
}
