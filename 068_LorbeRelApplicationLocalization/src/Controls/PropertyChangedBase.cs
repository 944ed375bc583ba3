using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace LorbeRel.Application.Localization.Controls;

/// <summary>
/// Contains implementation of INotifyPropertyChanged.
/// </summary>
public class PropertyChangedBase : INotifyPropertyChanged
{
    /// <summary>
    /// Event raised when property changes.
    /// </summary>
    public virtual event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Gets or sets flag indicating do we send property change notifications
    /// to message publisher.
    /// </summary>
    public virtual bool IsNotifying { get; set; } = true;

    /// <summary>
    /// Helper to raise the <see cref="PropertyChanged"/> event.
    /// </summary>
    /// <param name="propertyName">Name of changed property.</param>
    protected virtual void NotifyOfPropertyChange([CallerMemberName] string? propertyName = null)
    {
        // Raised unconditionally; IsNotifying is not consulted here.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Sets field value, and raises <see cref="PropertyChanged"/> if value changed.
    /// </summary>
    /// <typeparam name="T">Type of field.</typeparam>
    /// <param name="field">Field to set.</param>
    /// <param name="value">Value to set.</param>
    /// <param name="propertyName">Property name.</param>
    /// <returns>True if <see cref="PropertyChanged"/> event raised.</returns>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        // Assigning a value equal under the default comparer changes nothing and raises no event.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        NotifyOfPropertyChange(propertyName);
        return true;
    }
}
