/*
 * Configures a one-way, name-matched map from VpnState to ConnectionState; no reverse map is
 * defined.
 */
using LorbeRel.Application.Core.ViewModels.SidePanel.Connection;
using AutoMapper;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Configuration.Ioc.MapperProfiles
{
    public class VpnStatesProfile : Profile
    {
        public VpnStatesProfile()
        {
            CreateMap<VpnState, ConnectionState>();
        }
    }
}
