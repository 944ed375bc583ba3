/*
 * Contract for one recovery step that reports success as a Boolean.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.SelfHealing;

public interface IExceptionResolver
{
    Task<bool> Resolve(Exception exception, bool markAsHandled);
}
