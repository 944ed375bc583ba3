/*
 * Holds settable current server connection info and raises property-change notifications for
 * whoever is bound to it.
 */
using System.ComponentModel;

namespace LorbeRel.Application.ViewModels.Servers.ServerList;

public interface ICurrentServerConnectedRepository : INotifyPropertyChanged
{
    public CurrentServerConnectionInfo CurrentServer { get; set; }
}
