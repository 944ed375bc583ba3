/*
 * Registers AutoMapper maps between the threat protection service's two wire formats and the app's
 * core models. The two formats are gRPC messages and named-pipe DTOs. File scan, file activity and
 * URL monitoring types map inward from both formats, so callers get the same core models whichever
 * transport answered. Most maps rely on AutoMapper's matching of same-named members. Explicit
 * rules cover string ids that become Guids, protobuf timestamps and ignored members.
 */
using AutoMapper;
using gRPCContracts;
using static gRPCContracts.Settings;
using LorbeRel.Core.Models.Settings;
using System;
using TpFileActivityType = ThreatProtection.Contracts.Ipc.Models.FileActivityTypeDto;
using TpFileAction = ThreatProtection.Contracts.Ipc.Models.FileActionDto;
using TpScanDetails = ThreatProtection.Contracts.Ipc.Models.ScanDetailsDto;
using TpScanOutcome = ThreatProtection.Contracts.Ipc.Models.ScanOutcomeDto;
using TpScanResult = ThreatProtection.Contracts.Ipc.Models.ScanResultDto;
using TpScanStatus = ThreatProtection.Contracts.Ipc.Models.ScanStatusDto;
using TpThreatTypeDto = ThreatProtection.Contracts.Ipc.Models.ThreatTypeDto;
using TpFileActivityEvent = ThreatProtection.Contracts.Ipc.Models.FileActivityEventDto;
using TpFileActivityDetails = ThreatProtection.Contracts.Ipc.Models.FileActivityDetailsDto;
using TpThreatProtectionSettingsDto = ThreatProtection.Contracts.Ipc.Models.ThreatProtectionSettingsDto;
using FileInScanDto = ThreatProtection.Contracts.Ipc.Models.FileInScanDto;

namespace LorbeRel.Infrastructure.ThreatProtection
{
    public class ThreatProtectionMapperProfile : Profile
    {
        public ThreatProtectionMapperProfile()
        {
            // Settings only go outward: core settings to the gRPC request and to the pipe DTO.
            // The app's WebMonitoring* values are mapped by hand onto the service's UrlMonitoring* fields,
            // whose names differ, so the service gets the URL monitoring endpoint and refresh interval.
            CreateMap<ThreatProtectionSettings, ThreatProtectionSettingsRequest>()
                .ForMember(d => d.UrlMonitoringEndpoint, o => o.MapFrom(s => s.WebMonitoringEndpoint))
                .ForMember(d => d.UrlMonitoringRefreshInterval, o => o.MapFrom(s => s.WebMonitoringRefreshInterval));
            CreateMap<ThreatProtectionSettings, TpThreatProtectionSettingsDto>()
                .ForMember(d => d.UrlMonitoringEndpoint, o => o.MapFrom(s => s.WebMonitoringEndpoint))
                .ForMember(d => d.UrlMonitoringRefreshInterval, o => o.MapFrom(s => s.WebMonitoringRefreshInterval));

            // from grpc protocol
            CreateMap<FileAction, Core.Models.ThreatProtection.FileAction>();
            CreateMap<ScanOutcome, Core.Models.ThreatProtection.ScanOutcome>();
            CreateMap<ScanStatus, Core.Models.ThreatProtection.ScanStatus>();
            CreateMap<ThreatType, Core.Models.ThreatProtection.ThreatType>();
            CreateMap<FileActivityType, Core.Models.ThreatProtection.FileActivityType>();
            CreateMap<ScanResult, Core.Models.ThreatProtection.ScanResult>();
            CreateMap<ScanDetails, Core.Models.ThreatProtection.ScanDetails>()
                .ForMember(x => x.LocalizedMessage, opt => opt.Ignore());
            CreateMap<FileActivityEvent, Core.Models.ThreatProtection.FileActivityEvent>();
            CreateMap<FileActivityDetails, Core.Models.ThreatProtection.FileActivityDetails>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(source => Guid.Parse(source.Id)))
                .ForMember(dest => dest.ScanDate, opt => opt.MapFrom(source => source.ScanDate.ToDateTimeOffset().DateTime));
            CreateMap<FileInScan, Core.Models.ThreatProtection.FileInScanInfo>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(source => Guid.Parse(source.Id)));

            // from named pipe protocol
            CreateMap<TpFileAction, Core.Models.ThreatProtection.FileAction>();
            CreateMap<TpScanOutcome, Core.Models.ThreatProtection.ScanOutcome>();
            CreateMap<TpScanStatus, Core.Models.ThreatProtection.ScanStatus>();
            CreateMap<TpThreatTypeDto, Core.Models.ThreatProtection.ThreatType>();
            CreateMap<TpFileActivityType, Core.Models.ThreatProtection.FileActivityType>();
            CreateMap<TpScanResult, Core.Models.ThreatProtection.ScanResult>();
            // Ignored for the same reason as in the gRPC ScanDetails map.
            CreateMap<TpScanDetails, Core.Models.ThreatProtection.ScanDetails>()
                .ForMember(x => x.LocalizedMessage, opt => opt.Ignore());
            CreateMap<TpFileActivityEvent, Core.Models.ThreatProtection.FileActivityEvent>();
            // Unlike the gRPC map, this one has no Id rule, so Id is left to AutoMapper's name
            // matching.
            CreateMap<TpFileActivityDetails, Core.Models.ThreatProtection.FileActivityDetails>();
            // The history the service's pipe query answers with.
            CreateMap<global::ThreatProtection.Contracts.FileProtection.FileActivityDetails, Core.Models.ThreatProtection.FileActivityDetails>();
            CreateMap<global::ThreatProtection.Contracts.FileProtection.ScanResult, Core.Models.ThreatProtection.ScanResult>();
            CreateMap<global::ThreatProtection.Contracts.FileProtection.ScanDetails, Core.Models.ThreatProtection.ScanDetails>()
                .ForMember(x => x.LocalizedMessage, opt => opt.Ignore());
            // Uses the same Guid parsing as the gRPC FileInScan map, with the same failure on a
            // malformed id.
            CreateMap<FileInScanDto, Core.Models.ThreatProtection.FileInScanInfo>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(source => Guid.Parse(source.Id)));


            // from grpc protocol
            CreateMap<global::gRPCContracts.FilterState, Core.Models.ThreatProtection.FilterState>();
            CreateMap<global::gRPCContracts.ReferrerInfo, Core.Models.ThreatProtection.ReferrerInfo>();
            CreateMap<global::gRPCContracts.UrlCategory, Core.Models.ThreatProtection.UrlCategory>();
            CreateMap<global::gRPCContracts.Referrer, Core.Models.ThreatProtection.ReferrerModel>()
                .ForMember(dest => dest.Timestamp, opt => opt.MapFrom(source => source.Timestamp.ToDateTimeOffset()));
            CreateMap<global::gRPCContracts.UrlInfo, Core.Models.ThreatProtection.UrlInfo>()
                .ForMember(dest => dest.Timestamp, opt => opt.MapFrom(source => source.Timestamp.ToDateTimeOffset()));


            // from named pipe protocol
            CreateMap<global::ThreatProtection.Contracts.Ipc.Models.FilterStateDto, Core.Models.ThreatProtection.FilterState>();
            CreateMap<global::ThreatProtection.Contracts.Ipc.Models.ReferrerInfoDto, Core.Models.ThreatProtection.ReferrerInfo>();
            CreateMap<global::ThreatProtection.Contracts.Ipc.Models.UrlCategoryDto, Core.Models.ThreatProtection.UrlCategory>();
            CreateMap<global::ThreatProtection.Contracts.Ipc.Models.ReferrerDto, Core.Models.ThreatProtection.ReferrerModel>()
                .ForMember(dest => dest.Timestamp, opt => opt.MapFrom(source => source.Timestamp));
            CreateMap<global::ThreatProtection.Contracts.Ipc.Models.UrlInfoDto, Core.Models.ThreatProtection.UrlInfo>()
                .ForMember(dest => dest.Timestamp, opt => opt.MapFrom(source => source.Timestamp));

        }
    }
}
