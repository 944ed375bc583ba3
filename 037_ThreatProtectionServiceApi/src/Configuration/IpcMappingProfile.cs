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
    }
}
