/*
 * Carries the optional connection source and the integer duration for a pause command.
 */
using LorbeRel.Core.Models.Analytics;

namespace LorbeRel.Application.ViewModels.Connection.States;

public record PauseCommandParameter(ConnectionSource? Source, int Duration);
