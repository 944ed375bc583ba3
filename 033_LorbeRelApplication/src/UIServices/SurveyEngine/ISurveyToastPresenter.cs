/*
 * Shows survey steps as toasts and returns the answers, which are a rating number, free text, or
 * the chosen options; it can also show success and close the toast.
 */
using LorbeRel.Core.Models.SurveyEngine;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.SurveyEngine
{
    /// <summary>
    /// Drives survey toast content (rating, open text, etc.).
    /// </summary>
    public interface ISurveyToastPresenter
    {
        Task<int> ShowRating(Content content);

        Task<int> ShowRating(SurveyStep step);

        Task<string> ShowOpenText(FollowUp followUp);

        Task<string> ShowOpenText(SurveyStep step);

        Task<SurveyStepOption> ShowSingleChoice(SurveyStep step);

        Task<SurveyStepOption[]> ShowMultiChoice(SurveyStep step);

        Task ShowSuccess();

        Task Close();
    }
}
