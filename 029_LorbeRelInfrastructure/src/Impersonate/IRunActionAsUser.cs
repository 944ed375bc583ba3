/*
 * Declares running a function as the current user and returning its result.
 */
using System;

namespace LorbeRel.Infrastructure.Impersonate
{
    public interface IRunActionAsUser
    {
        T RunAsCurrentUser<T>(Func<T> function);
    }
}
