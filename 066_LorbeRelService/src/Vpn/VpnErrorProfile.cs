using AutoMapper;
using AutoMapper.Extensions.EnumMapping;
using LorbeRel.Core.Models.VpnProxy;
using VPN = Liberation.Vpn.VPN;

namespace LorbeRel.Service.Vpn
{
    /// <summary>
    /// Library error types map to proxy members by name, so both enums must keep matching names.
    /// </summary>
    public class VpnErrorProfile : Profile
    {
        public VpnErrorProfile()
        {
            CreateMap<VPN.VpnErrorType, VpnErrorTypeProxy>()
                .ConvertUsingEnumMapping(opt => opt
                    .MapByName() // requires using AutoMapper.Extensions.EnumMapping;
                    .MapValue(VPN.VpnErrorType.AuthenticationFailure, VpnErrorTypeProxy.AuthorizationError)
                    // the library's names the proxy has no member for (mapping by name threw)
                    .MapValue(VPN.VpnErrorType.NotFound, VpnErrorTypeProxy.Unknown)
                    .MapValue(VPN.VpnErrorType.UnexpectedlyDroppedConnection, VpnErrorTypeProxy.Unknown));
        }
    }
}
