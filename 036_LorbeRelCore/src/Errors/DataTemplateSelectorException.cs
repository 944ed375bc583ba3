using System;

namespace LorbeRel.Core.Errors
{
    /// <summary>
    /// Reported when a data template selector gets no item or finds no template for it.
    /// </summary>
    public class DataTemplateSelectorException : Exception
    {
        public DataTemplateSelectorException(string message)
            : base(message)
        {
        }
    }
}
