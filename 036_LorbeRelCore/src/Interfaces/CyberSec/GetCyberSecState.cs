/*
 * Payload-free query request whose answer is a bool cyber-security state.
 */
using Melranex.Communication.Pipes.PubSub;

namespace LorbeRel.Core.Interfaces.CyberSec;

public readonly record struct GetCyberSecState : IQueryRequest<bool>;
