/*
 * Finds and caches the return type of a named method on T for dynamic objects. The instance method
 * checks a per-instance dictionary under a lock. Otherwise it runs the static search, which tries
 * the type's own public method and then recurses through its interfaces. That search returns the
 * first match or null, and a null result is cached as well.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;

namespace Melranex.Communication.Ipc.Routing.Client.Internal;

public abstract class InterfaceBase<T> : DynamicObject
{
	protected System.Type GetMethodReturnType(string methodName)
	{
		lock (_lock)
		{
			if (_returnTypes.TryGetValue(methodName, out var returnType))
			{
				return returnType;
			}

			var newReturnType = GetMethodReturnType(typeof(T), methodName);
			_returnTypes[methodName] = newReturnType;

			return newReturnType;
		}
	}

	protected static System.Type GetMethodReturnType(System.Type baseType, string methodName)
	{
		// Search this class first
		var returnType = baseType.GetMethod(methodName)?.ReturnType;
		if (returnType is not null)
			return returnType;

		// Search any constituent interfaces.
		var interfaceTypes = baseType.GetInterfaces();
		foreach (var type in interfaceTypes)
		{
			// Recursion goes depth-first, so the first interface that yields a type wins.
			returnType = GetMethodReturnType(type, methodName);
			if (returnType is not null)
				break;
		}

		return returnType;
	}

	private readonly Dictionary<string, System.Type> _returnTypes = new();
	private readonly object                        _lock          = new();
}
