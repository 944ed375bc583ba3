/*
 * Abstract event args base that requires each subclass to supply an AutoParam string.
 */
using System;

namespace LorbeRel.Core.Models.Analytics
{
    public abstract class FilteredServersArgs : EventArgs
    {
        public abstract string AutoParam { get; }
    }
}
