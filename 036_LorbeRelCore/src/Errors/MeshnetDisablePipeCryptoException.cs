/*
 * Disable failure built around a pipe exception: always typed DisableFailed, it stores the pipe
 * exception's type name, message and full text in Data rather than as InnerException.
 */
using System;
using Melranex.Communication.Pipes;

namespace LorbeRel.Core.Errors;

public sealed class MeshnetDisablePipeCryptoException : MeshnetDisableException
{
    public MeshnetDisablePipeCryptoException(string message, Exception pipeException)
        : base(MeshnetExceptionType.DisableFailed, message)
    {
        Add("PipeExceptionType", pipeException.GetType().Name);
        Add("PipeExceptionMessage", pipeException.Message);
        Add("PipeException", pipeException.ToString());
    }
}
