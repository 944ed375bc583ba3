/*
 * Stores at most one pending login attempt and one pending sign-up attempt, and _lastSet records
 * which of the two was stored most recently. The Take methods hand a stored attempt out once and
 * then clear its slot. Separately, a FIFO queue holds attempts of any type, and AddAttempt,
 * TakeOldestAttempt and Clear work only on that queue. All state is guarded by a single lock
 * object. C# locks are reentrant on the same thread, so Take methods can call the Set methods
 * while they hold it.
 */
using BrareVan.LorbeRel.Security.Contracts.Messages.Login;
using BrareVan.LorbeRel.Security.Messages.Login;

namespace LorbeRel.Application.Services.Notifications.Analytics;

/// <inheritdoc />
public sealed class AuthAttemptRepository : IAuthAttemptRepository
{
    private readonly object _lock = new();
    private LoginAttempted? _lastLoginAttempt;
    private SignUpAttempted? _lastSignUpAttempt;
    /// <summary>
    /// Points at a slot that holds a value, or is None. Example: after SetLoginAttempt(a) and then
    /// SetSignUpAttempt(b) it is SignUpAttempt; SetSignUpAttempt(null) then falls back to
    /// LoginAttempt because a is still stored.
    /// </summary>
    private LastSetAttemptType _lastSet = LastSetAttemptType.None;
    private readonly Queue<object> _queuedAttempts = new();

    /// <inheritdoc />
    public void SetLoginAttempt(LoginAttempted? value)
    {
        lock (_lock)
        {
            _lastLoginAttempt = value;

            if (_lastLoginAttempt is null)
            {
                _lastSet = _lastSignUpAttempt is null
                    ? LastSetAttemptType.None
                    : LastSetAttemptType.SignUpAttempt;
            }
            else
            {
                _lastSet = LastSetAttemptType.LoginAttempt;
            }
        }
    }

    /// <inheritdoc />
    public void SetSignUpAttempt(SignUpAttempted? value)
    {
        lock (_lock)
        {
            _lastSignUpAttempt = value;

            if (_lastSignUpAttempt is null)
            {
                _lastSet = _lastLoginAttempt is null
                    ? LastSetAttemptType.None
                    : LastSetAttemptType.LoginAttempt;
            }
            else
            {
                _lastSet = LastSetAttemptType.SignUpAttempt;
            }
        }
    }

    /// <inheritdoc />
    public object? TakeLastAttempt()
    {
        // Example: after login a and then sign-up b, this returns b and leaves a stored, so the
        // next call returns a and the one after returns null.
        var lastAttempt = GetLastAttempt();
        if (lastAttempt is null)
        {
            return null;
        }

        // At most one slot is cleared, namely the one that _lastSet names. Setting that slot to
        // null moves _lastSet to the other slot if it holds a value.
        if (TryRemoveLastLoginAttempt() || TryRemoveLastSignUpAttempt())
        {
            return lastAttempt;
        }

        // Already removed, return null
        return null;
    }

    /// <inheritdoc />
    public LoginAttempted? TakeLoginAttempt()
    {
        // The field is read and cleared under the lock; clearing it leaves any newer sign-up
        // attempt stored.
        lock (_lock)
        {
            var lastLoginAttempt = _lastLoginAttempt;
            if (lastLoginAttempt is null)
            {
                return null;
            }

            // Clearing through SetLoginAttempt also recomputes _lastSet, so a stored sign-up
            // attempt becomes the last attempt.
            SetLoginAttempt(null);
            return lastLoginAttempt;
        }
    }

    /// <inheritdoc />
    public bool WasLoginAttempted()
    {
        lock (_lock)
        {
            return _lastLoginAttempt is not null;
        }
    }

    /// <inheritdoc />
    public SignUpAttempted? TakeSignUpAttempt()
    {
        lock (_lock)
        {
            var lastSignUpAttempt = _lastSignUpAttempt;
            if (lastSignUpAttempt is null)
            {
                return null;
            }

            // Clearing through SetSignUpAttempt recomputes _lastSet in the same way, falling back
            // to any stored login attempt.
            SetSignUpAttempt(null);
            return lastSignUpAttempt;
        }
    }

    private object? GetLastAttempt()
    {
        lock (_lock)
        {
            return _lastSet switch
            {
                LastSetAttemptType.LoginAttempt => _lastLoginAttempt,
                LastSetAttemptType.SignUpAttempt => _lastSignUpAttempt,
                _ => null,
            };
        }
    }

    private bool TryRemoveLastLoginAttempt()
    {
        if (_lastSet == LastSetAttemptType.LoginAttempt)
        {
            SetLoginAttempt(null);
            return true;
        }

        return false;
    }

    private bool TryRemoveLastSignUpAttempt()
    {
        if (_lastSet == LastSetAttemptType.SignUpAttempt)
        {
            SetSignUpAttempt(null);
            return true;
        }

        return false;
    }

    /// <inheritdoc />
    public void AddAttempt(object attempt)
    {
        lock (_lock)
        {
            _queuedAttempts.Enqueue(attempt);
        }
    }

    /// <inheritdoc />
    public object? TakeOldestAttempt()
    {
        lock (_lock)
        {
            // An empty queue returns null instead of letting Dequeue throw.
            return _queuedAttempts.Count > 0 ? _queuedAttempts.Dequeue() : null;
        }
    }

    /// <inheritdoc />
    public void Clear()
    {
        lock (_lock)
        {
            // Only the queue is emptied; the stored login and sign-up attempts remain.
            _queuedAttempts.Clear();
        }
    }

    private enum LastSetAttemptType
    {
        None,
        LoginAttempt,
        SignUpAttempt,
    }
}
