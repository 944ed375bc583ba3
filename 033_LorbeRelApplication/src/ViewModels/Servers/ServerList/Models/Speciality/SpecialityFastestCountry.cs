/*
 * Adds no members; starts with empty SpecialityCities, and Country and Group are set at init.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

public class SpecialityFastestCountry : SpecialityCountry
{
}
