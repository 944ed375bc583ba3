/*
 * Copies facts about the current machine into the native telemetry context through the
 * moosebridaliacsharp bindings, and removes them again. Set reads memory figures once, then passes
 * device properties and RAM details to one setter each. Clear unsets every device field Set
 * writes, plus three location fields that Set never assigns.
 */
using Liberation.OS.Hardware;
using FendaTo.Core;
using FendaTo.BridaLia.Interfaces;

namespace FendaTo.BridaLia
{
    public class BridaLiaDeviceContextSetter : IBridaLiaDeviceContextSetter
    {
        public void Set()
        {
            // Memory is read once, so the available, total, brand and module values passed below
            // all come from this single snapshot.
            var ramInfo = new MemoryInfoRetriever().Get();

            moosebridaliacsharp.bridalia_set_context_device_brand(
                DevicePropertiesGetter.Manufacturer());

            moosebridaliacsharp.bridalia_set_context_device_fp(
                DevicePropertiesGetter.DeviceFingerPrint());

            moosebridaliacsharp.bridalia_set_context_device_model(
                DevicePropertiesGetter.Model());

            moosebridaliacsharp.bridalia_set_context_device_os(
                DevicePropertiesGetter.OS());

            moosebridaliacsharp.bridalia_set_context_device_resolution(
                DevicePropertiesGetter.MainScreenResolution());

            moosebridaliacsharp.bridalia_set_context_device_timeZone(
                DevicePropertiesGetter.TimeZone());

            moosebridaliacsharp.bridalia_set_context_device_type(
                GetDeviceType());

            moosebridaliacsharp.bridalia_set_context_device_ram_availableMemory(
                ramInfo.AvailablePhysicalMB);

            moosebridaliacsharp.bridalia_set_context_device_ram_totalMemory(
                ramInfo.TotalPhysicalMB);

            moosebridaliacsharp.bridalia_set_context_device_ram_brand(
                ramInfo.Brand);

            moosebridaliacsharp.bridalia_set_context_device_ram_module(
                ramInfo.Type);
        }

        /// <summary>
        /// Clear also removes the city, country and region location fields, which this class never
        /// sets, so calling it after Set leaves no device field behind.
        /// </summary>
        public void Clear()
        {
            moosebridaliacsharp.bridalia_unset_context_device_brand();
            moosebridaliacsharp.bridalia_unset_context_device_fp();
            moosebridaliacsharp.bridalia_unset_context_device_location_city();
            moosebridaliacsharp.bridalia_unset_context_device_location_country();
            moosebridaliacsharp.bridalia_unset_context_device_location_region();
            moosebridaliacsharp.bridalia_unset_context_device_model();
            moosebridaliacsharp.bridalia_unset_context_device_os();
            moosebridaliacsharp.bridalia_unset_context_device_resolution();
            moosebridaliacsharp.bridalia_unset_context_device_timeZone();
            moosebridaliacsharp.bridalia_unset_context_device_type();
            moosebridaliacsharp.bridalia_unset_context_device_ram_availableMemory();
            moosebridaliacsharp.bridalia_unset_context_device_ram_totalMemory();
            moosebridaliacsharp.bridalia_unset_context_device_ram_brand();
            moosebridaliacsharp.bridalia_unset_context_device_ram_module();
        }

        /// <summary>
        /// Only a true IsWindowsServer result yields the server type. Every other machine is
        /// reported as desktop, whatever system it runs.
        /// </summary>
        private BridaliaDeviceType GetDeviceType()
        {
            return DevicePropertiesGetter.IsWindowsServer()
                ? BridaliaDeviceType.BridaliaDeviceTypeServer
                : BridaliaDeviceType.BridaliaDeviceTypeDesktop;
        }
    }
}
