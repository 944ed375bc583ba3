/*
 * Empty marker event that the server popups publish through the event facade when they close.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

public class CloseServersPopup : IBaseEvent, INotification;
