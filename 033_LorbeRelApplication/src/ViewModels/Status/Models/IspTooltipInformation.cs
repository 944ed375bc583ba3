/*
 * Describes the ISP tooltip in one of three states, each built by a factory. While loading, only
 * the loading text is set and every flag is false. A failure sets the not-loaded text and marks
 * the load as finished but unsuccessful. Success carries the IP, the ISP and the connection state,
 * sets every load flag to true and leaves the tooltip text null.
 */
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;

#nullable enable
namespace LorbeRel.Application.ViewModels.Status.Models;
public class IspTooltipInformation
{
    public string? ISP { get; private init; }
    public string? IP { get; private init; }
    public bool IsDetailedData { get; private init; } = false;
    public bool LoadFinished { get; private init; } = false;
    public bool LoadSuccessful { get; private init; } = false;
    public bool IsConnected { get; private init; } = false;
    public string? TooltipText { get; private init; }

    public static IspTooltipInformation LoadingSuccessful(string ip, string isp, bool isConnected) => new()
    {
        IP = ip,
        ISP = isp,
        LoadFinished = true,
        LoadSuccessful = true,
        IsDetailedData = true,
        IsConnected = isConnected
    };

    public static IspTooltipInformation LoadingFailed => new()
    {
        TooltipText = TranslationKeys.StatusIspNotLoaded.GetEnumValue(),
        LoadFinished = true,
        LoadSuccessful = false
    };

    public static IspTooltipInformation InformationLoading => new()
    {
        TooltipText = TranslationKeys.StatusIspLoadingInProgress.GetEnumValue()
    };
}
