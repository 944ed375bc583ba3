using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Melranex.UI.Controls.MVVM;

/// <summary>
/// Base of simple view models: raises PropertyChanged for the named property.
/// </summary>
public abstract class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged([CallerMemberName] string? propertyName = null) =>
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
}
