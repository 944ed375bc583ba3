/*
 * Holds one dedicated server for the list: Uuid, Name and the location values are fixed at init,
 * while Status and the three display names can be set later. Each setter returns early on an equal
 * value, comparing strings ordinally, and otherwise raises PropertyChanged. DedicatedServerMapper
 * creates these from the contract type, filling Uuid, Name, Status and location but not the
 * display names. It implements IConnectionTarget but not IVpnTarget.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedServers;

[DataTemplate("DedicatedServer")]
public sealed class DedicatedServer : PropertyChangedBase, IConnectionTarget
{
    /// <summary>
    /// Starts as null!, but Uuid and Name are required, so the object initializer always assigns
    /// them.
    /// </summary>
    private readonly string _uuid = null!;
    private ServerStatus _status;
    private readonly string _name = null!;
    private readonly string _countryName = string.Empty;
    private readonly string _cityName = string.Empty;
    private readonly string _countryCode = string.Empty;
    private readonly string? _cityCode;
    /// <summary>
    /// The display names start as empty strings and are not derived from Name, CountryName or
    /// CityName, so they stay empty until a caller sets them.
    /// </summary>
    private string _displayName = string.Empty;
    private string _countryDisplayName = string.Empty;
    private string _cityDisplayName = string.Empty;
    private readonly string? _automationId;

    public required string Uuid
    {
        get => _uuid;
        init
        {
            if (string.Equals(_uuid, value, StringComparison.Ordinal))
            {
                return;
            }

            _uuid = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// This is both required and settable, so it has to be given at creation and can then be
    /// updated in place; an equal status raises no notification.
    /// </summary>
    public required ServerStatus Status
    {
        get => _status;
        set
        {
            if (_status == value)
            {
                return;
            }

            _status = value;
            NotifyOfPropertyChange();
        }
    }

    public required string Name
    {
        get => _name;
        init
        {
            if (string.Equals(_name, value, StringComparison.Ordinal))
            {
                return;
            }

            _name = value;
            NotifyOfPropertyChange();
        }
    }

    public string CountryName
    {
        get => _countryName;
        init
        {
            if (string.Equals(_countryName, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryName = value;
            NotifyOfPropertyChange();
        }
    }

    public string CityName
    {
        get => _cityName;
        init
        {
            if (string.Equals(_cityName, value, StringComparison.Ordinal))
            {
                return;
            }

            _cityName = value;
            NotifyOfPropertyChange();
        }
    }

    public string CountryCode
    {
        get => _countryCode;
        init
        {
            if (string.Equals(_countryCode, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryCode = value;
            NotifyOfPropertyChange();
        }
    }

    public string? CityCode
    {
        get => _cityCode;
        init
        {
            if (string.Equals(_cityCode, value, StringComparison.Ordinal))
            {
                return;
            }

            _cityCode = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Unlike Server.DisplayName, this has no fallback to Name: an empty value is returned as it
    /// is.
    /// </summary>
    public string DisplayName
    {
        get => _displayName;
        set
        {
            if (string.Equals(_displayName, value, StringComparison.Ordinal))
            {
                return;
            }

            _displayName = value;
            NotifyOfPropertyChange();
        }
    }

    public string CountryDisplayName
    {
        get => _countryDisplayName;
        set
        {
            if (string.Equals(_countryDisplayName, value, StringComparison.Ordinal))
            {
                return;
            }

            _countryDisplayName = value;
            NotifyOfPropertyChange();
        }
    }

    public string CityDisplayName
    {
        get => _cityDisplayName;
        set
        {
            if (string.Equals(_cityDisplayName, value, StringComparison.Ordinal))
            {
                return;
            }

            _cityDisplayName = value;
            NotifyOfPropertyChange();
        }
    }

    public string? AutomationId
    {
        // The getter is private, so only the derived Title, Caption and Icon ids are visible
        // outside the class.
        private get => _automationId;
        init
        {
            if (string.Equals(_automationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _automationId = value;
            NotifyOfPropertyChange(nameof(TitleAutomationId));
            NotifyOfPropertyChange(nameof(CaptionAutomationId));
            NotifyOfPropertyChange(nameof(IconAutomationId));
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// For an AutomationId of "Card" this gives "CardTitle"; when AutomationId is null, all three
    /// derived ids are null.
    /// </summary>
    public string? TitleAutomationId => AutomationId == null ? null : AutomationId + "Title";

    public string? CaptionAutomationId => AutomationId == null ? null : AutomationId + "Subtitle";

    public string? IconAutomationId => AutomationId == null ? null : AutomationId + "Icon";

    /// <summary>
    /// Returns an empty string rather than the type name, so text built from ToString is blank.
    /// </summary>
    public override string ToString() => string.Empty;
}
