/*
 * Registers an AutoMapper mapping from the proxy VPN error type to the core one, matching enum
 * members by name.
 */
using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Core.Models.VpnProxy;

namespace LorbeRel.Infrastructure.Vpn
{
    public class VpnErrorsProfile : Profile
    {
        public VpnErrorsProfile()
        {
            CreateMap<VpnErrorTypeProxy, VpnErrorType>()
                .ConvertUsingEnumMapping(opt => { opt.MapByName(); });
        }
    }
}
