/*
 * Enumerates candidate URLs and exposes the rotated URLs as an array.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Interfaces.Resiliency
{
    public interface IAvailableUrlContainer
    {
        IEnumerator<string> GetUrls();
        string[] RotatedUrls {get;}
    }
}
