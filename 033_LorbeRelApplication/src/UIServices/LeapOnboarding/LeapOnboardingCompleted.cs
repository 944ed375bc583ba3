/*
 * Empty event record that can be published both as an in-process event and as a MediatR
 * notification.
 */
using MediatR;
using BrareVan.Communication.InProcess;

namespace LorbeRel.Application.UIServices.LeapOnboarding;

public record LeapOnboardingCompleted : IBaseEvent, INotification;
