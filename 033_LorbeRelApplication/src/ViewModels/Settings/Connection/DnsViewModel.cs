/*
 * Holds one DNS host row: its fixed position in the list, the editable draft address, whether it
 * holds a saved host, and whether editing is enabled. Each setter raises a change notification
 * only when the value actually changes.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Core.Common;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public sealed class DnsViewModel : PropertyChangedBase
{
    private bool _isSaved;
    private bool _isEnabled;
    private string _draftHost;

    /// <summary>
    /// The backing fields are set directly, so construction raises no change notifications.
    /// </summary>
    public DnsViewModel(string draftHost, bool enabled, bool saved, int dnsHostIndex)
    {
        _isSaved = saved;
        DnsHostIndex = dnsHostIndex;
        _isEnabled = enabled;
        _draftHost = draftHost;
    }

    public bool IsSaved
    {
        get => _isSaved;
        set
        {
            if (_isSaved == value)
            {
                return;
            }

            _isSaved = value;
            NotifyOfPropertyChange(nameof(IsSaved));
        }
    }

    public int DnsHostIndex { get; }

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (_isEnabled == value)
            {
                return;
            }

            _isEnabled = value;
            NotifyOfPropertyChange(nameof(IsEnabled));
        }
    }

    public string DraftHost
    {
        get => _draftHost;
        set
        {
            // The ordinal comparison means only a real text change notifies the view.
            if (string.Equals(_draftHost, value, StringComparison.Ordinal))
            {
                return;
            }

            _draftHost = value;
            NotifyOfPropertyChange(nameof(DraftHost));
        }
    }

    /// <summary>
    /// The same IPv4 pattern that SaveDnsHosts checks, exposed so the view validates drafts by the
    /// same rule.
    /// </summary>
    public string Ip4ValidationPattern => Consts.Ip4RegexPattern;
}
