/*
 * Holds a file-sharing group's key, name and expanded state, and raises property-change
 * notifications only when a value actually changes.
 */
using System;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class TransferableGroupModel : PropertyChangedBase
{
    private readonly string key;
    private readonly string name;
    private bool isExpanded;

    public string Key
    {
        get => key;
        // Key and Name can be set only during initialization; an ordinal-equal value, such as null
        // over the default null, returns without notifying.
        init
        {
            if (string.Equals(key, value, StringComparison.Ordinal))
            {
                return;
            }
            key = value;
            NotifyOfPropertyChange(nameof(Key));
        }
    }

    public string Name
    {
        get => name;
        init
        {
            if (string.Equals(name, value, StringComparison.Ordinal))
            {
                return;
            }
            name = value;
            NotifyOfPropertyChange(nameof(Name));
        }
    }

    public bool IsExpanded
    {
        get => isExpanded;
        // IsExpanded stays settable and notifies only on a real change.
        set
        {
            if (isExpanded == value)
            {
                return;
            }
            isExpanded = value;
            NotifyOfPropertyChange(nameof(IsExpanded));
        }
    }
}
