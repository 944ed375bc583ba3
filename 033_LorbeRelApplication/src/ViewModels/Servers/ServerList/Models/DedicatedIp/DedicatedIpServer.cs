/*
 * Wraps one Server together with its Country and City as a dedicated-IP list entry; Name,
 * DisplayName and CountryCode are read from the Country, not from the Server. Each setter returns
 * early on an equal value and otherwise raises PropertyChanged. SubHeading is the only member that
 * can change after construction. The Title, Caption and Icon automation ids are built from
 * AutomationId by adding a suffix.
 */
using System;
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models.DedicatedIp;

[DataTemplate("DedicatedIpServer")]
public class DedicatedIpServer : PropertyChangedBase, IVpnTarget, IConnectionTarget
{
    /// <summary>
    /// Starts as null! because the required init members Server, Country and City must be assigned
    /// in the object initializer.
    /// </summary>
    private readonly Server _server = null!;
    private readonly Country _country = null!;
    private readonly City _city = null!;
    private string _subHeading = null!;
    private readonly string? _automationId;

    public required Server Server
    {
        get => _server;
        init
        {
            if (Equals(_server, value))
            {
                return;
            }

            _server = value;
            NotifyOfPropertyChange();
        }
    }

    public required Country Country
    {
        get => _country;
        init
        {
            if (Equals(_country, value))
            {
                return;
            }

            _country = value;
            // Name, DisplayName and CountryCode are computed from Country, so they are announced
            // here as well, or bound views would keep the old values.
            NotifyOfPropertyChange(nameof(Name));
            NotifyOfPropertyChange(nameof(DisplayName));
            NotifyOfPropertyChange(nameof(CountryCode));
            NotifyOfPropertyChange();
        }
    }

    public required City City
    {
        get => _city;
        init
        {
            if (Equals(_city, value))
            {
                return;
            }

            _city = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// Unlike the other members it has a set accessor, so the sub-heading can be replaced later;
    /// the ordinal compare means a change in case alone still counts as a change.
    /// </summary>
    public required string SubHeading
    {
        get => _subHeading;
        set
        {
            if (string.Equals(_subHeading, value, StringComparison.Ordinal))
            {
                return;
            }

            _subHeading = value;
            NotifyOfPropertyChange();
        }
    }

    public string Name => Country.Name;

    public string DisplayName => Country.DisplayName;

    public string CountryCode => Country.CountryCode;

    public string? AutomationId
    {
        // The getter is private, so outside code only sees the three derived ids.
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
    /// For an AutomationId of "Row1" this gives "Row1Title"; a null AutomationId gives null, not
    /// "Title".
    /// </summary>
    public string? TitleAutomationId => AutomationId == null ? null : AutomationId + "Title";

    public string? CaptionAutomationId => AutomationId == null ? null : AutomationId + "Subtitle";

    public string? IconAutomationId => AutomationId == null ? null : AutomationId + "Icon";

    /// <summary>
    /// Returns an empty string instead of the type name, so any text built from ToString is blank.
    /// </summary>
    public override string ToString() => string.Empty;
}
