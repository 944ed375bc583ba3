/*
 * Keeps two bound lists of file protection activity in step with the file protection service: the
 * files being scanned now, and the first page of scan history with its malware count. Every load
 * asks the service, clears the matching collection and refills it, so a load replaces rows rather
 * than merging them. Activation, the history message and the file-activity message reload both
 * lists; the now-scanning message reloads only the first. Clearing history or cancelling a scan
 * reloads just the list that action changed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.ThreatProtection.Files;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.ThreatProtection.MalwareDetection;
using LorbeRel.Core.Messages.ThreatProtection;
using LorbeRel.Core.Models.Notifications.ThreatProtection;

namespace LorbeRel.Application.ViewModels.ThreatProtection.Features.Files;

/// <summary>
/// Scan activity while file protection runs: the files being scanned now and the scan history,
/// reloaded whenever the service reports new file activity.
/// </summary>
public class ThreatProtectionFilesScreenEnabledViewModel : Screen,
    IUiEventHandler<ThreatProtectionUpdateFileHistoryMessage>,
    IUiEventHandler<ThreatProtectionUpdateFileNowScanningMessage>,
    IUiEventHandler<FileActivityDetected>
{
    /// <summary>
    /// How many history rows one load reads.
    /// </summary>
    private const int HistoryPageSize = 100;

    private readonly IFileProtectionService _fileProtectionService;
    /// <summary>
    /// Backing field for ScannedMalwareCount; in this class only LoadHistory writes it, after each
    /// history load.
    /// </summary>
    private int _scannedMalwareCount;

    public BindableCollection<FileNowScanningItemModel> NowScanning { get; } = new();
    public BindableCollection<FileHistoryItemModel> History { get; } = new();

    public int ScannedMalwareCount
    {
        get => _scannedMalwareCount;
        set
        {
            // An equal value raises no property-changed notification.
            if (_scannedMalwareCount == value)
            {
                return;
            }

            _scannedMalwareCount = value;
            NotifyOfPropertyChange();
        }
    }

    public ThreatProtectionFilesScreenEnabledViewModel(IFileProtectionService fileProtectionService)
    {
        _fileProtectionService = fileProtectionService;
    }

    /// <summary>
    /// Now-scanning loads first and history second, one after the other rather than in parallel. A
    /// failure in the first load skips the second.
    /// </summary>
    public async Task Refresh()
    {
        await LoadNowScanning();
        await LoadHistory();
    }

    /// <summary>
    /// Reloads the same two lists as Refresh, in the same order.
    /// </summary>
    public async Task Handle(ThreatProtectionUpdateFileHistoryMessage message, CancellationToken cancellationToken)
    {
        await LoadNowScanning();
        await LoadHistory();
    }

    public async Task Handle(FileActivityDetected message, CancellationToken cancellationToken)
    {
        await Refresh();
    }

    public async Task Handle(ThreatProtectionUpdateFileNowScanningMessage message, CancellationToken cancellationToken)
    {
        await LoadNowScanning();
    }

    /// <summary>
    /// History is reloaded after the clear, so the rows and the malware count show what the service
    /// kept.
    /// </summary>
    public async Task ClearHistory()
    {
        await _fileProtectionService.ClearFileHistory();
        await LoadHistory();
    }

    public async Task CancelScan(FileNowScanningItemModel item)
    {
        // The scan is cancelled by the item's Id. The list is then reloaded from the service
        // rather than the item being removed locally.
        await _fileProtectionService.CancelScan(item.Id);
        await LoadNowScanning();
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        await Refresh();
    }

    private async Task LoadNowScanning()
    {
        var scanning = await _fileProtectionService.GetNowScanning();
        // The same collection is refilled so existing bindings keep working.
        NowScanning.Clear();
        NowScanning.AddRange(scanning.MapToNowScanningList());
    }

    private async Task LoadHistory()
    {
        // The offset argument is always 0, so every load reads the same first page of at most
        // HistoryPageSize (100) rows. With 250 stored entries, the list shows 100.
        var history = await _fileProtectionService.GetHistory(HistoryPageSize, 0);
        History.Clear();
        History.AddRange(history.MapToHistoryList());
        // The count is fetched in its own call after the rows. It is not derived from them, so it
        // can exceed what the 100-row page shows.
        ScannedMalwareCount = await _fileProtectionService.GetScannedMalwareCount();
    }
}
