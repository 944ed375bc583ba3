namespace Melranex.Communication.Pipes
{
    /// <summary>
    /// Why a pipe call failed: the last exception, the pipe it went to and whether that pipe
    /// existed. Callers turn it into their own exception.
    /// </summary>
    public sealed record PipeError(PipeException LastException, PipePublicName? PipeName, PipeAvailability WasPipeAvailable);
}
