using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// The map's items could not be built from the pins; reported with the original error inside.
    /// </summary>
    public class MapItemsException : Exception
    {
        public MapItemsException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
