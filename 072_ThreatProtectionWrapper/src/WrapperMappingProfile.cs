using System;
using AutoMapper;
using ThreatProtection.Wrapper.Contracts.UrlMonitor;
using ThreatProtectionService.Core.Enums;
using ThreatProtectionService.Core.Models.Settings;
using ThreatProtectionService.Core.Models.UrlMonitor;

namespace ThreatProtection.Wrapper
{
    /// <summary>
    /// Maps the library's replies to the service's models (Libmangler's IMapper): site and URL filter states are the
    /// library's LibmanglerUserFilterState values (1 to 3), matched to ReferrerFilterState by name both ways, and its
    /// times are Unix seconds.
    /// </summary>
    public class WrapperMappingProfile : Profile
    {
        public WrapperMappingProfile()
        {
            CreateMap<WrapperCertification, Certification>();
            CreateMap<WrapperUrlCategory, UrlCategory>();
            CreateMap<WrapperReferrerInfo, ReferrerInfo>();
            CreateMap<WrapperUrlInfo, UrlInfo>()
                .ForMember(d => d.FilterState, o => o.MapFrom(s => ToState(s.FilterState)))
                .ForMember(d => d.Timestamp, o => o.MapFrom(s => DateTimeOffset.FromUnixTimeSeconds(s.Timestamp)));
            CreateMap<WrapperReferrer, Referrer>()
                .ForMember(d => d.ReferrerName, o => o.MapFrom(s => s.Referer))
                .ForMember(d => d.ReferrerId, o => o.MapFrom(s => s.RefererId))
                .ForMember(d => d.FilterState, o => o.MapFrom(s => ToState(s.FilterState)))
                .ForMember(d => d.Timestamp, o => o.MapFrom(s => DateTimeOffset.FromUnixTimeSeconds(s.Timestamp)));
            CreateMap<ReferrerFilterState, int>().ConvertUsing(s => (int)Enum.Parse<LibmanglerUserFilterState>(s.ToString()));
        }

        private static ReferrerFilterState ToState(int state) =>
            Enum.TryParse<ReferrerFilterState>(((LibmanglerUserFilterState)state).ToString(), out var filter) ? filter : ReferrerFilterState.None;
    }
}
