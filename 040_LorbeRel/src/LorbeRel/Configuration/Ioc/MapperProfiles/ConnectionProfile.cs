/*
 * Maps ConnectionType and RecentType enum values to each other by member name, in both directions.
 * MapByName(false) keeps the name matching case-sensitive.
 */
using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    public class ConnectionProfile : Profile
    {
        public ConnectionProfile()
        {
            CreateMap<ConnectionType, RecentType>()
                .ConvertUsingEnumMapping(opt => opt.MapByName(false))
                .ReverseMap();
        }
    }
}
