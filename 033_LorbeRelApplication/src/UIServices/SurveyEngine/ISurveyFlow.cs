using LorbeRel.Core.Models.SurveyEngine;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.SurveyEngine
{
    /// <summary>
    /// Orchestrates displaying a <see cref="SurveyForm"/> fetched from the Survey Engine backend.
    /// </summary>
    public interface ISurveyFlow
    {
        /// <summary>
        /// Shows each step of the form in turn and completes when the flow ends.
        /// </summary>
        Task Run(SurveyForm form);
    }
}
