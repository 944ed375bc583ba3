using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using LorbeRel.Core.Models.VpnProxy;
using CoreVpn = LorbeRel.Core.Models.Vpn;
using VPN = Liberation.Vpn.VPN;

namespace LorbeRel.Service.Vpn
{
    public class VpnStateProfile : Profile
    {
        public VpnStateProfile()
        {
            // Both checking states reach the client as Connected; other states map by name.
            CreateMap<VPN.VpnState, VpnStateProxy>()
                .ConvertUsingEnumMapping(opt => opt
                    .MapByName()// requires using AutoMapper.Extensions.EnumMapping;
                    .MapValue(VPN.VpnState.CheckingNetwork, VpnStateProxy.Connected)
                    .MapValue(VPN.VpnState.CheckingIp, VpnStateProxy.Connected));

            // Proxy states map back to core states by name, so each proxy name needs a core
            // counterpart.
            CreateMap<VpnStateProxy, CoreVpn.VpnState>()
                .ConvertUsingEnumMapping(opt => opt.MapByName());
        }
    }
}
