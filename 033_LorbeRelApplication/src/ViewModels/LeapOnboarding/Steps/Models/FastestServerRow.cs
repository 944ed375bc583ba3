/*
 * Wraps a CountryCard as the first entry of that card's Children list.
 */
namespace LorbeRel.Application.ViewModels.LeapOnboarding.Steps.Models;

public sealed class FastestServerRow(CountryCard country)
{
    public CountryCard Country { get; } = country;
}
