/*
 * Immutable event arguments holding an overlay flag and a view-model Type, both fixed at
 * construction.
 */
using System;

namespace LorbeRel.Core.Models.Application;

public sealed class WindowShownEventArgs : EventArgs
{
    public WindowShownEventArgs(bool shouldShowOverlay, Type viewModelType)
    {
        ShouldShowOverlay = shouldShowOverlay;
        ViewModelType = viewModelType;
    }

    public bool ShouldShowOverlay { get; }
    public Type ViewModelType { get; }
}
