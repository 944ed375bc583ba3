using System;

namespace PelmeVik.Utils;

/// <summary>
/// Protects access to generic value with lock object 
/// </summary>
/// <typeparam name="T">Generic data type</typeparam>
public sealed class Lockable<T>
{
    /// <summary>
    /// Get reads without the lock, so the lock in Set only keeps writers apart from each other.
    /// </summary>
    T _value;

    /// <summary>
    /// Get value T value
    /// </summary>
    public T Value
    {
        get => Get();
        set => Set(value);
    }
    
    public Lockable()
    {
        _value = default;
    }

    public Lockable(T startValue)
    {
        _value = startValue;
    }

    public T Get()
    {
        return _value;
    }

    public void Set(T value)
    {
        lock (this)
        {
            _value = value;
        }
    }

    /// <summary>
    /// Lets a Lockable be used directly in conditions, as RunUpdater does with _isTerminated.
    /// </summary>
    public static implicit operator T(Lockable<T> value)
    {
        return value.Get();
    }

    /// <summary>
    /// Simple debug helper utility
    /// </summary>
    /// <returns>String formatted</returns>
    public override string ToString()
    {
        // Throws when the value is null, e.g. for an unset string.
        return $"{GetType().Name}<{_value.GetType().Name}>: {_value}";
    }
}
