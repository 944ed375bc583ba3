/*
 * Groups speciality countries, cities and servers as three arrays in a single value-type record.
 */
using LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public record struct SpecialityEntries(
    SpecialityCountry[] Countries,
    SpecialityCity[] Cities,
    SpecialityServer[] Servers);
