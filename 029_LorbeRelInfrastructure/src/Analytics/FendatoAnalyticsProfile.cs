using AutoMapper;
using moose.bridalia;
using LorbeRel.Core.Contracts.Enums;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// AutoMapper maps from the app's values to the analytics library's ones, through
/// FendatoAnalyticsMapper so both paths give the same answer.
/// </summary>
public class FendatoAnalyticsProfile : Profile
{
    public FendatoAnalyticsProfile()
    {
        CreateMap<AppThemePreference, BridaliaColorTheme>().ConvertUsing(value => FendatoAnalyticsMapper.Map(value));
    }
}
