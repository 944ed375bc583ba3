/*
 * Optional value wrapper in which None is the default instance. For reference types a wrapped null
 * also counts as no value, so Some(null) behaves like None. Value throws InvalidOperationException
 * when there is no value.
 */
using System;
#nullable enable
namespace PelmeVik.Flare.Net.Internals.Utility
{
	internal struct Option<T>
	{
		public static Option<T> None => default(Option<T>);

		private readonly T? _value;

		public static Option<T> Some(T obj) => new Option<T>(obj);

		private Option(T value)
		{
			_value = value;
		}

		public bool HasValue => _value != null;

		public T Value {
			get {
				if (!HasValue)
				{
					throw new InvalidOperationException();
				}
				return _value!;
			}
		}

		public override string ToString()
		{
			if (!HasValue)
			{
				return "No value";
			}
			return Value!.ToString();
		}

		public static implicit operator Option<T>(T value)
		{
			return new Option<T>(value);
		}
	}
}
