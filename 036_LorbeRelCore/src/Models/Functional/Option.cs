using System;

namespace LorbeRel.Core.Models.Functional
{
    /// <summary>Represents existence or inexistence of the value</summary>
    /// <typeparam name="T">Any type</typeparam>
    public struct Option<T>
    {
        /// <summary>
        /// Doubles as the presence flag, so a wrapped null reads as no value.
        /// </summary>
        private readonly T _value;

        /// <summary> Represents the inexistence of the Value.</summary>
        public static Option<T> None => default;

        /// <summary> Instantiate a new Option with a value </summary>
        /// <param name="obj">Value of Option</param>
        /// <returns>New object with a given Value</returns>
        public static Option<T> Some(T obj)
        {
            // Some(null) yields an Option whose HasValue is false, the same as None.
            return new(obj);
        }

        private Option(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Returns true if a value for the instance has been defined, otherwise returns false.
        /// </summary>
        public bool HasValue => _value is not null;

        /// <summary>Gets the value of the instance</summary>
        /// <returns>Returns the value of the instance</returns>
        /// <exception cref="InvalidOperationException">Thrown when the HasValue value is false</exception>
        public T Value => HasValue ? _value : throw new InvalidOperationException();

        public override string ToString()
        {
            // Falls back to the literal "No value" rather than an empty string.
            return HasValue ? Value.ToString() : "No value";
        }

        /// <summary>
        /// Lets a bare T be passed where an Option is expected; null converts to an empty Option.
        /// </summary>
        public static implicit operator Option<T>(T value) => new(value);
    }
}
