/*
 * A SpecialityCity that also keeps its SpecialityCountry; City and Group are still required at
 * init.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.Speciality;

public class SpecialityFastestCity : SpecialityCity
{
    public SpecialityFastestCity(SpecialityCountry specialityCountry)
    {
        Country = specialityCountry;
    }

    public SpecialityCountry Country { get; }
}
