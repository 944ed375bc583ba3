/*
 * MediatR notification carrying the IP of the device a file transfer started with.
 */
using MediatR;
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Application.ViewModels.Meshnet.Messages.FileSharing;

public record struct FileTransferInitiated(string DeviceIp) : IUiEvent, IBaseEvent, INotification;
