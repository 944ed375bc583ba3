/*
 * Wraps an optional value where null means empty. Value throws InvalidOperationException when
 * empty. Any T converts implicitly, so returning null from a method typed Option<T> gives an empty
 * option.
 */
using System;

namespace Flare.Net.Internals.Utility
{
    internal struct Option<T>
    {
        private readonly T _value;
        public static Option<T> None => new Option<T>();

        public static Option<T> Some(T obj)
        {
            return new Option<T>(obj);
        }

        private Option(T value)
        {
            _value = value;
        }

        /// <summary>
        /// Tested against null, so None and a wrapped null cannot be told apart.
        /// </summary>
        public bool HasValue => _value != null;

        public T Value
        {
            get
            {
                if (!HasValue) throw new InvalidOperationException();
                return _value;
            }
        }

        public override string ToString()
        {
            return HasValue ? Value.ToString() : "No value";
        }

        public static implicit operator Option<T>(T value)
        {
            return new Option<T>(value);
        }
    }
}
