/*
 * Mapperly generates Map, which converts each Windows power mode to the core enum member of the
 * same name.
 */
using Microsoft.Win32;
using LorbeRel.Core.Models.Application;
using Riok.Mapperly.Abstractions;

namespace LorbeRel.Infrastructure.EventSourcing;

[Mapper]
internal static partial class EventMapper
{
    [MapEnum(EnumMappingStrategy.ByName)]
    public static partial SystemPowerModes Map(PowerModes powerModes);
}
