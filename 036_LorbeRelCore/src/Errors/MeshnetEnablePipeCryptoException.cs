/*
 * Enable failure built around a pipe exception: always typed EnableFailed, it stores the pipe
 * exception's type name, message and full text in Data rather than as InnerException.
 */
using System;
using Melranex.Communication.Pipes;

namespace LorbeRel.Core.Errors;

public sealed class MeshnetEnablePipeCryptoException : MeshnetEnableException
{
    public MeshnetEnablePipeCryptoException(string message, Exception pipeException)
        : base(MeshnetExceptionType.EnableFailed, message)
    {
        Add("PipeExceptionType", pipeException.GetType().Name);
        Add("PipeExceptionMessage", pipeException.Message);
        Add("PipeException", pipeException.ToString());
    }
}
