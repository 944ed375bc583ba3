/*
 * Value record that carries a country's name, code, id and virtual flag.
 */
namespace LorbeRel.Core.Models.Servers;

public record struct Country(string CountryName, string CountryCode, int CountryID, bool IsVirtualServer);
