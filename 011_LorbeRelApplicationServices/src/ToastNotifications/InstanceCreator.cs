/*
 * Creates an object of a given runtime type through its parameterless constructor, using
 * Activator.
 */
using System;
using LorbeRel.Core.Interfaces.ToastNotifications;

namespace LorbeRel.Application.Services.ToastNotifications;

public class InstanceCreator : IInstanceCreator
{
    public object CreateInstance(Type type) => Activator.CreateInstance(type);
}
