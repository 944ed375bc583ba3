using gRPCContracts;
using Grpc.Core;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    /// <summary>
    /// Interface for handling exceptions
    /// </summary>
    public interface IFileActivityStreamExceptionHandler
    {
        /// <summary>
        /// Handles exceptions for <see cref="AsyncServerStreamingCall{FileActivityEvent}"/> stream
        /// </summary>
        /// <param name="stream">File activity stream</param>
        /// <param name="e">Exception</param>
        /// <returns>Task</returns>
        Task Handle(AsyncServerStreamingCall<FileActivityEvent> stream, Exception e);
    }
}
