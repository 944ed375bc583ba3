using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Search;

/// <summary>
/// Represents a base view model for search items.
/// </summary>
public abstract class SearchItemViewModel : SidePanelConnectable
{
    private bool _isSelected;
    private VpnState _state;
    private bool _isFromDashboard;

    /// <summary>
    /// Connects to the VPN server.
    /// </summary>
    /// <returns>A task representing the asynchronous operation.</returns>
    public abstract Task Connect();

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchItemViewModel"/> class.
    /// </summary>
    /// <param name="group">The group ID value.</param>
    /// <param name="name">The name value.</param>
    protected SearchItemViewModel(SidePanelGroupDescriptor group, string name)
        : base(name)
    {
        // Name is kept here as well as passed to the base, so search code can match on it without
        // reaching into the base.
        GroupId = group;
        Name = name;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SearchItemViewModel"/> class.
    /// </summary>
    /// <param name="group">The group ID value.</param>
    /// <param name="text">The name value.</param>
    /// <param name="caption">The caption value.</param>
    /// <param name="count">The count value.</param>
    /// <param name="isVirtual">The virtual server flag.</param>
    /// <param name="serverVirtual">The virtual server translation key.</param>
    /// <param name="citiesAvailable">The cities available translation key.</param>
    /// <param name="translationProvider">The translation provider.</param>
    protected SearchItemViewModel(
        SidePanelGroupDescriptor group,
        string text,
        string caption,
        int count,
        bool isVirtual,
        TranslationKeys serverVirtual,
        TranslationKeys citiesAvailable,
        ITranslationProvider translationProvider)
        : base(text, caption, count, isVirtual, serverVirtual, citiesAvailable, translationProvider)
    {
        GroupId = group;
        Name = text;
    }

    /// <summary>
    /// Used for results with a caption, such as a city with its country.
    /// </summary>
    protected SearchItemViewModel(
        SidePanelGroupDescriptor group,
        string text,
        string caption,
        bool isVirtual,
        TranslationKeys serverVirtual,
        ITranslationProvider translationProvider)
        : base(text, caption, isVirtual, serverVirtual, translationProvider)
    {
        GroupId = group;
        // The caption is folded into Name, for example "Paris" with "France" gives "Paris
        // (France)", so matching by name sees the combined text.
        Name = $"{text} ({caption})";
    }

    protected SearchItemViewModel(
        SidePanelGroupDescriptor group,
        string text,
        bool isVirtual,
        TranslationKeys serverVirtual,
        ITranslationProvider translationProvider)
        : base(text, isVirtual, serverVirtual, translationProvider)
    {
        GroupId = group;
        Name = text;
    }

    /// <summary>
    /// Gets the name of the instance.
    /// </summary>
    public string Name { get; }

    /// <summary>
    /// Gets the group ID of the instance.
    /// </summary>
    public SidePanelGroupDescriptor GroupId { get; }

    /// <summary>
    /// Gets or sets value indicating whether the instance is selected.
    /// </summary>
    public bool IsSelected
    {
        get => _isSelected;
        set
        {
            if (_isSelected == value)
            {
                return;
            }

            _isSelected = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets state of the instance.
    /// </summary>
    public VpnState State
    {
        get => _state;
        set
        {
            // Equal states are skipped so resetting many rows to Disconnected raises events only
            // for rows that really change.
            if (_state == value)
            {
                return;
            }

            _state = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Gets or sets value indicating whether the instance is from dashboard.
    /// </summary>
    public bool IsFromDashboard
    {
        // Written by the results list right before Connect, so the connect origin reflects where
        // the click came from.
        get => _isFromDashboard;
        set
        {
            if (_isFromDashboard == value)
            {
                return;
            }

            _isFromDashboard = value;
            NotifyOfPropertyChange();
        }
    }
}
