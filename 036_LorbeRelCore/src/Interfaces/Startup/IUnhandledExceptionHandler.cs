/*
 * Handles an unhandled exception passed in as UnhandledExceptionArgs.
 */
using System;

namespace LorbeRel.Core.Interfaces.Startup
{
    public interface IUnhandledExceptionHandler
    {
        void Handle(UnhandledExceptionArgs exceptionArgs);
    }

}
