/*
 * Runs a function in the current user's context and returns its result, which may be null.
 */
namespace LorbeRel.Core.Impersonate;

public interface IRunActionAsUser
{
    T? RunAsCurrentUser<T>(Func<T> function);
}
