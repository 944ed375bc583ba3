/*
 * A City that also keeps the Country it was built for.
 */
namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class FastestCity : City
{
    public FastestCity(Country country)
    {
        Country = country;
    }

    public Country Country { get; }
}
