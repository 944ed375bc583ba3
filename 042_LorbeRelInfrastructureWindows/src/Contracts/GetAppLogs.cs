/*
 * Declares an empty query message whose expected reply is a string.
 */
using Melranex.Communication.Pipes.PubSub;

namespace LorbeRel.Infrastructure.Windows.Contracts;

public record struct GetAppLogs : IQueryRequest<string>;
