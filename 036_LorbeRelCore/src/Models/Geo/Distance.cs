/*
 * Wraps a distance stored in miles and converts it to kilometers on request.
 */
using System.Runtime.InteropServices;

namespace LorbeRel.Core.Models.Geo;

[StructLayout(LayoutKind.Auto)]
public struct Distance
{
    private readonly double _miles;

    public Distance(double miles) => _miles = miles;

    /// <summary>
    /// For example, 10 miles gives 16.09344 km, and a negative input gives a negative result.
    /// </summary>
    public double Kilometers() => _miles * 1.609344; // 1 since mile equals ~1.609344 km
}
