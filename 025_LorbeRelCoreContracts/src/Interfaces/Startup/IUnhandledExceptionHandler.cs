/*
 * Single entry point receiving an exception with its source and handled-report flag.
 */
using LorbeRel.Core.Contracts.Models.Startup;

namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IUnhandledExceptionHandler
{
    void Handle(UnhandledExceptionArgs exceptionArgs);
}
