/*
 * Record with no members; only its type conveys meaning.
 */
using BrareVan.Communication.InProcess;

namespace LorbeRel.Core.Models.Notifications.LeapOnboarding;

public record LeapOnboardingCompleted : IBaseEvent;
