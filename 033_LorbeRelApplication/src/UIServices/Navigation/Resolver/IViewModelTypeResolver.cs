using System;

namespace LorbeRel.Application.UIServices.Navigation.Resolver;

/// <summary>
/// A contract that maps a view name to a Type.
/// </summary>
internal interface IViewModelTypeResolver
{
    Type GetType(string name);
}
