/*
 * Translates a device type into the Meshnet OS type of the same name, one member for one member.
 * The single static method switches on the input value, and any value without a case throws
 * instead of falling back to Unknown.
 */
using System;

namespace LorbeRel.Infrastructure.Servers
{
    using DeviceType = LorbeRel.Core.Meshnet.DeviceType;
    using MeshnetOsType = LorbeRel.Core.Meshnet.MeshnetOsType;

    internal static class ServersMapper
    {
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "3.6.0.0")]
        public static MeshnetOsType Map(DeviceType deviceType)
        {
            var srcValue = deviceType;
            MeshnetOsType value;
            switch(srcValue)
            {
                // Unknown maps to Unknown explicitly, so only values with no case reach the
                // exception below.
                case DeviceType.Unknown:
                    value = MeshnetOsType.Unknown;
                    break;
                case DeviceType.MacOs:
                    value = MeshnetOsType.MacOs;
                    break;
                case DeviceType.Windows:
                    value = MeshnetOsType.Windows;
                    break;
                case DeviceType.Android:
                    value = MeshnetOsType.Android;
                    break;
                case DeviceType.Linux:
                    value = MeshnetOsType.Linux;
                    break;
                case DeviceType.Ios:
                    value = MeshnetOsType.Ios;
                    break;
                // Reached by integers cast to the enum, such as (DeviceType)99, and by any
                // DeviceType member added later without a case here; the exception carries the
                // offending value.
                default:
                    throw new global::System.ArgumentOutOfRangeException(nameof(deviceType), deviceType, "The value of enum DeviceType is not supported");
            }
            return value;
        }
    }
}
