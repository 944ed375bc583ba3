/*
 * Drives a survey through a series of toast screens and closes the toast presenter if the survey
 * fails. Run wraps RunScreens, which chooses a path by form type. A CSAT form shows a rating and
 * then an optional open-text follow-up. A custom survey walks a linked chain of steps, one screen
 * per step. A success toast is shown only when either path finishes without an exception.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.SurveyEngine.Exceptions;
using LorbeRel.Core.Models.SurveyEngine;

namespace LorbeRel.Application.UIServices.SurveyEngine;

public sealed class SurveyFlow : ISurveyFlow
{
    private readonly ISurveyToastPresenter _toastPresenter;

    public SurveyFlow(ISurveyToastPresenter toastPresenter)
    {
        _toastPresenter = toastPresenter;
    }

    public async Task Run(SurveyForm form)
    {
        try
        {
            await RunScreens(form);
        }
        catch (Exception exception) when (exception is not OperationCanceledException)
        {
            // The filter lets cancellation pass through without closing the toast. Any other
            // failure, including the unsupported-type exception below, closes the toast before it
            // is rethrown.
            await _toastPresenter.Close();
            throw;
        }
    }

    private async Task RunScreens(SurveyForm form)
    {
        switch (form.Type)
        {
            // Each case also needs its payload: a CSAT form with null Content falls to the default
            // case and throws.
            case SurveyFormType.CSAT when form.Content is not null:
                await RunCsat(form.Content);
                break;
            case SurveyFormType.CustomSurvey when form.Steps is not null:
                await RunSteps(form.Steps);
                break;
            default:
                throw new SurveyFlowUnsupportedFormTypeException(
                    $"Survey form '{form.Id}' has unsupported type '{form.Type}'.");
        }
        
        await _toastPresenter.ShowSuccess();
    }

    private async Task RunCsat(Content content)
    {
        await _toastPresenter.ShowRating(content);
        if (content.FollowUp is not null)
        {
            await _toastPresenter.ShowOpenText(content.FollowUp);
        }
    }

    /// <summary>
    /// Follows the chain recursively until a step resolves to null, e.g. A then B then null shows
    /// two screens.
    /// </summary>
    private async Task RunSteps(SurveyStep? step)
    {
        if (step is null)
        {
            return;
        }

        var stepAnswer = await ShowStep(step);
        await RunSteps(stepAnswer);
    }

    private async Task<SurveyStep?> ShowStep(SurveyStep step)
    {
        switch (step.Type)
        {
            case SurveyStepType.QuestionSingleChoice:
                var answer = await _toastPresenter.ShowSingleChoice(step);
                // The chosen answer's NextStep wins, so answers can branch the survey; when it is
                // null, the step's own NextStep is used.
                return answer.NextStep ?? step.NextStep;
            case SurveyStepType.QuestionMultiChoice:
                await _toastPresenter.ShowMultiChoice(step);
                break;
            case SurveyStepType.QuestionRating:
                await _toastPresenter.ShowRating(step);
                break;
            case SurveyStepType.QuestionOpenText:
                await _toastPresenter.ShowOpenText(step);
                break;
            default:
                // An unrecognised step type shows nothing and ends the chain.
                return null;
        }

        return step.NextStep;
    }
}
