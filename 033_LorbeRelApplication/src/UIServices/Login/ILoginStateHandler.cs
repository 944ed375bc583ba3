/*
 * Exposes the current LoginStatus, with change notification through INotifyPropertyChanged.
 */
using System.ComponentModel;
using LorbeRel.Application.ViewModels.Login;

namespace LorbeRel.Application.UIServices.Login
{
    public interface ILoginStateHandler : INotifyPropertyChanged
    {
        LoginStatus LoginStatus { get; }
    }
}
