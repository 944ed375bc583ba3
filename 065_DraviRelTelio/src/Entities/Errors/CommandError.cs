/*
 * Records which file was run with which arguments and the integer error code it produced, as a
 * plain value struct.
 */
using DraviRel.Telio.Entities.Commands;

namespace DraviRel.Telio.Entities.Errors
{
    public struct CommandError
    {
        public string FileName;
        public string Arguments;
        public int ErrorCode;

        public CommandError(string fileName, string arguments, int errorCode)
        {
            FileName = fileName;
            Arguments = arguments;
            ErrorCode = errorCode;
        }
    }
}
