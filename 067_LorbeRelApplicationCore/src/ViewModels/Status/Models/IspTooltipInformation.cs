/*
 * Holds the ISP tooltip data: the text to show, IP and ISP fields, and flags for whether loading
 * finished and succeeded.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Status.Models
{
    public class IspTooltipInformation
    {
        public IspTooltipInformation()
        {
        }

        public IspTooltipInformation(string tooltipText, bool loadFinished, bool loadSuccessful)
        {
            TooltipText = tooltipText;
            LoadFinished = loadFinished;
            LoadSuccessful = loadSuccessful;
        }

        /// <summary>
        /// Each read builds a new instance with only the loading text set, so both flags stay
        /// false.
        /// </summary>
        public static IspTooltipInformation InformationLoading => new IspTooltipInformation
        {
            TooltipText = TranslationKeys.IpsInsightsLoading.GetValue()
        };

        public string ISP { get; set; }
        public string IP { get; set; }
        public bool IsDetailedData { get; set; }
        public bool LoadFinished { get; set; }
        public bool LoadSuccessful { get; set; }
        public string TooltipText { get; set; }
    }
}
