/*
 * Maps notification center history items to the DTOs used by local storage and back; ReverseMap
 * reuses the same member pairing for the reverse direction.
 */
using AutoMapper;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Infrastructure.LocalDatabase.NotificationCenterStorage;
using LorbeRel.Core.Models.LocalDatabase.NotificationCenterStorage;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    public class NotificationProfile : Profile
    {
        public NotificationProfile()
        {
            CreateMap<NotificationCenterHistoryItem, NotificationCenterHistoryItemDto>()
                .ReverseMap();
        }
    }
}
