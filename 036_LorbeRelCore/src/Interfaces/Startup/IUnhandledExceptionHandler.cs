using System;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IUnhandledExceptionHandler
    {
        void Handle(UnhandledExceptionArgs exceptionArgs);
    }

    public class UnhandledExceptionArgs
    {
        /// <summary>
        /// Message adds context to the exception that reached the handler.
        /// </summary>
        public Exception Exception { get; set; }
        public string Message { get; set; }
    }
}
