using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <summary>
/// Provides repository functionality for user login and signup attemts.
/// </summary>
public interface IAuthAttemptRepository
{
    /// <summary>
    /// Returns the last attempt and removes it from storage.
    /// </summary>
    /// <returns>The last attempt.</returns>
    public object? TakeLastAttempt();

    /// <summary>
    /// Returns the last login attempt and removes it from storage.
    /// </summary>
    /// <returns>The last login attempt.</returns>
    public LoginAttempted? TakeLoginAttempt();

    /// <summary>
    /// Returns whether the login was attempted and has not yet been taken.
    /// </summary>
    /// <returns>Login attempted or not.</returns>
    public bool WasLoginAttempted();

    /// <summary>
    /// Returns the last signup attempt and removes it from storage.
    /// </summary>
    /// <returns>The last signup attempt.</returns>
    public SignUpAttempted? TakeSignUpAttempt();

    /// <summary>
    /// Sets the last login attempt or removes it from storage if null is passed.
    /// </summary>
    /// <param name="value">The last login attempt.</param>
    public void SetLoginAttempt(LoginAttempted? value);

    /// <summary>
    /// Sets the last signup attempt or removes it from storage if null is passed.
    /// </summary>
    /// <param name="value">The last signup attempt.</param>
    public void SetSignUpAttempt(SignUpAttempted? value);

    /// <summary>
    /// Queues an attempt (login, sign-up or token renewal) to be timed when it resolves.
    /// </summary>
    public void AddAttempt(object attempt);

    /// <summary>
    /// Returns the oldest queued attempt and removes it, or null when none is queued.
    /// </summary>
    public object? TakeOldestAttempt();

    /// <summary>
    /// Drops every queued attempt.
    /// </summary>
    public void Clear();
}
