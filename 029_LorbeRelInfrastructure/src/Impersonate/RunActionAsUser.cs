using System;

namespace LorbeRel.Infrastructure.Impersonate;

/// <summary>
/// Runs a function as the signed-in Windows user. The client app already runs in that user's
/// session under that user's token, so the function runs on the calling thread as it is.
/// </summary>
public class RunActionAsUser : IRunActionAsUser, LorbeRel.Core.Impersonate.IRunActionAsUser
{
    public T RunAsCurrentUser<T>(Func<T> function) => function();
}
