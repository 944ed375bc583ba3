/*
 * Async store that loads SurveyState and reconciles or resets it against a SurveyConfig. Per form,
 * it records triggers, shows with feature id, time and day window, and closes.
 */
using LorbeRel.Core.Models.SurveyEngine;
using System;
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.SurveyEngine;

public interface ISurveyStateStore
{
    Task<SurveyState> Load();

    Task Reconcile(SurveyConfig config);

    Task Reset(SurveyConfig config);

    Task IncrementTriggerCount(string formId);

    Task MarkShown(string formId, string featureId, DateTimeOffset at, int windowDays);

    Task MarkClosed(string formId, DateTimeOffset at);
}
