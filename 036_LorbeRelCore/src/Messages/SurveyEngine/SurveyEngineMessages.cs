/*
 * Two sealed records: a closed event keyed by form id as an IBaseEvent, and a selected event
 * holding the whole form as an IEvent.
 */
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Core.Messages.SurveyEngine;

public sealed record SurveyFormClosed(string FormId) : LorbeRel.Core.Interfaces.Messaging.IBaseEvent;

public sealed record SurveyFormSelected(SurveyForm Form) : LorbeRel.Core.Interfaces.Messaging.IEvent;
