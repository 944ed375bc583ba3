/*
 * Maps meshnet devices between the core model, the view model and the proxy type. No direct map is
 * configured from MeshnetDeviceProxy back to MeshnetDevice.
 */
using LorbeRel.Application.Core.ViewModels.Meshnet.Models;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.Meshnet.Contracts;
using AutoMapper;
using MeshnetDeviceModel = LorbeRel.Application.ViewModels.Meshnet.Models.MeshnetDeviceModel;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    internal class MeshnetDeviceProfile : Profile
    {
        public MeshnetDeviceProfile()
        {
            CreateMap<MeshnetDeviceModel, MeshnetDevice>();
            CreateMap<MeshnetDevice, MeshnetDeviceModel>();
            CreateMap<MeshnetDevice, MeshnetDeviceProxy>();
            CreateMap<MeshnetDeviceProxy, MeshnetDeviceModel>();
        }
    }
}
