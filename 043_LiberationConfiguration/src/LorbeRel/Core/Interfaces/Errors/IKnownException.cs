/*
 * Exposes the KnownExceptions category an exception belongs to.
 */
using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Interfaces.Errors;

public interface IKnownException
{
    KnownExceptions Type { get; }
}
