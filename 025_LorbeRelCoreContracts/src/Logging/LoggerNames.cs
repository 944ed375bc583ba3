/*
 * Holds one logger name constant that callers share by reference.
 */
namespace LorbeRel.Core.Contracts.Logging;

public static class LoggerNames
{
    public const string DalroFen = "Dalrofen";
}
