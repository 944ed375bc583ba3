/*
 * Records a failed call by name and arguments, keeping the TelioResult code as its text.
 */
using System;

namespace DraviRel.Telio.Entities.Errors
{
    public class FailTelioCallError
    {
        public string Name;
        public string[] Args;
        public string Result;

        public FailTelioCallError(string name, string[] args, TelioResult result)
        {
            Name = name;
            Args = args;
            Result = result.ToString();
        }

        /// <summary>
        /// Parses the stored text back with Enum.Parse, which throws ArgumentException for text
        /// naming no member.
        /// </summary>
        public TelioResult GetTelioCode()
        {
            return (TelioResult)Enum.Parse(typeof(TelioResult), Result);
        }
    }
}
