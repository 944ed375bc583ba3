/*
 * Registers an AutoMapper enum mapping in both directions between VpnProtocolProxy and VpnProtocol
 * that matches members by name, case-sensitively.
 */
using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Service.Vpn;

public class VpnProtocolProfile : Profile
{
    public VpnProtocolProfile()
    {
        CreateMap<VpnProtocolProxy, VpnProtocol>()
            .ConvertUsingEnumMapping(opt => opt.MapByName(false))
            .ReverseMap();
    }
}
