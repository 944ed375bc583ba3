using Melranex.Communication.Ipc.Annotations;

namespace LorbeRel.Infrastructure.CrashReporting
{
    /// <summary>
    /// Reports IPC failures with the mandatory diagnostic info, without the caller waiting.
    /// </summary>
    public interface ICustomExceptionCrashReporter
    {
        void ReportGrpcException(MelranexClientGrpcException exception);
    }
}
