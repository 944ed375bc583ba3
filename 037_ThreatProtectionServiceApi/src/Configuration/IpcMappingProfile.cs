using AutoMapper;
using ThreatProtection.Contracts.Ipc.Models;
using ThreatProtectionService.Core.Models.Settings;

namespace ThreatProtectionService.Api.Configuration;

/// <summary>
/// Maps the pipe contract's models to the service's own.
/// </summary>
public class IpcMappingProfile : Profile
{
    public IpcMappingProfile()
    {
        CreateMap<ThreatProtectionSettingsDto, ThreatProtectionSettings>();
        // the URL protection pipe's answers (UrlProtectionIpc) and the filter it is given.
        CreateMap<Core.Models.UrlMonitor.Referrer, ReferrerDto>();
        CreateMap<Core.Models.UrlMonitor.ReferrerInfo, ReferrerInfoDto>();
        CreateMap<Core.Models.UrlMonitor.UrlInfo, UrlInfoDto>();
        CreateMap<Core.Models.UrlMonitor.UrlCategory, UrlCategoryDto>();
        CreateMap<Core.Enums.ReferrerFilterState, FilterStateDto>().ReverseMap();
    }
}
