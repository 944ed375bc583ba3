/*
 * Configures a one-way map from PinModel to Pin; nothing here maps Pin back.
 */
using AutoMapper;
using LorbeRel.Application.Core.ViewModels.Map.MapItems;
using LorbeRel.Core.Models.Map;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    public class PinProfile : Profile
    {
        public PinProfile()
        {
            CreateMap<PinModel, Pin>();
        }
    }
}
