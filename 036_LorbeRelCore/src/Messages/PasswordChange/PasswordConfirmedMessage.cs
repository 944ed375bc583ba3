/*
 * Immutable message holding one password string, passed to Guard.NotEmpty before it is stored; the
 * property has no setter, so the value cannot change after construction.
 */
using LorbeRel.Shared;

namespace LorbeRel.Core.Messages.PasswordChange;

public sealed class PasswordConfirmedMessage
{
    public PasswordConfirmedMessage(string currentPassword)
    {
        Guard.NotEmpty(currentPassword, nameof(currentPassword));
        CurrentPassword = currentPassword;
    }

    public string CurrentPassword { get; }
}
