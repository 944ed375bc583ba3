/*
 * Value record for a city, whose city code is optional and defaults to null.
 */
namespace LorbeRel.Core.Models.Servers;

public record struct City(string CityName, int CityId, bool IsVirtualServer, string CityCode = null);
