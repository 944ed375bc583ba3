/*
 * Carries the type of the tab to activate.
 */
using System;

namespace LorbeRel.Application.ViewModels.Shell;

public class TabActivationArgs(Type type)
{
    public Type Type { get; } = type;
}
