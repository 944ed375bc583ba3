/*
 * Creates an object for a given Type, returned untyped.
 */
using System;

namespace LorbeRel.Core.Interfaces.ToastNotifications;

public interface IInstanceCreator
{
    object CreateInstance(Type type);
}
