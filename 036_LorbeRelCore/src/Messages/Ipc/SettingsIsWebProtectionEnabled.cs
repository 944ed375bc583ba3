/*
 * Query request record answered with a bool; it carries no input fields.
 */
namespace LorbeRel.Core.Messages.Ipc;
using Melranex.Communication.Pipes.PubSub;

public record SettingsIsWebProtectionEnabled : IQueryRequest<bool>;
