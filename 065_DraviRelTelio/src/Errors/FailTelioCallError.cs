/*
 * Records a failed call's name, argument strings and result code, storing the code as its enum
 * member name so GetTelioCode can parse it back.
 */
using System;

namespace DraviRel.Telio.Errors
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
        /// Enum.Parse throws if Result no longer holds a TelioResult member name.
        /// </summary>
        public TelioResult GetTelioCode() => (TelioResult)Enum.Parse(typeof(TelioResult), Result);
    }
}
