/*
 * Kinds of DalroFen failure, stored in DalroFenException.ExceptionType and its Data.
 */
namespace LorbeRel.Core.Errors;

public enum DalroFenExceptionType
{
    DalroFenPanic,
    FailedToStart,
    UnhandledException,
    FailedToRestart
}
