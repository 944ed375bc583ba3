/*
 * Maps in-app notification models to their local storage DTOs and back; ReverseMap builds the
 * storage-to-model map from the same member pairing.
 */
using AutoMapper;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Infrastructure.LocalDatabase.InAppNotificationStorage;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    public class InAppNotificationProfile : Profile
    {
        public InAppNotificationProfile()
        {
            CreateMap<InAppNotificationData, InAppNotificationDataDto>()
                .ReverseMap();
        }
    }
}
