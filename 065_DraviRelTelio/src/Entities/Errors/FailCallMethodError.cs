/*
 * Describes a failed method call by name, argument strings and the callee's error; FailResultCall
 * builds one and stores it as JSON.
 */
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Entities.Errors
{
    public class FailCallMethodError
    {
        public string MethodName;
        public string[] Arguments;
        public ErrorMessage ErrorMessage;

        public FailCallMethodError(string methodName, string[] arguments, ErrorMessage errorMessage)
        {
            MethodName = methodName;
            Arguments = arguments;
            ErrorMessage = errorMessage;
        }
    }
}
