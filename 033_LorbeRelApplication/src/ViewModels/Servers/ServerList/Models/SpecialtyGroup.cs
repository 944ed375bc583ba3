/*
 * Represents one specialty server group in the server list as a bindable connection target. Its
 * Type gives the translated Name, and its ConnectionState comes from the first country whose VPN
 * state is known. Properties are set once through init accessors, and each raises change
 * notifications for itself and for the values derived from it; only Caption can change later. When
 * Countries is assigned, the group subscribes to the new collection's ConnectionState changes and
 * re-raises them as its own.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Melranex.UI.Controls.Collections;
using Melranex.UI.Controls.Extensions;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Models;

[DataTemplate("SpecialtyGroup")]
public class SpecialtyGroup : PropertyChangedBase, IVpnTarget, IConnectionTarget
{
    private readonly PropertyChangedBase _parent;
    private readonly ObservableRangeCollection<Country> _countries = [];
    private readonly ObservableRangeCollection<Server> _servers;
    private readonly LorbeRel.Core.Models.Servers.ServerGroup _type;
    /// <summary>
    /// Stays None until a caller assigns a caption.
    /// </summary>
    private TranslationKeys _caption = TranslationKeys.None;
    private readonly string? _automationId;

    public PropertyChangedBase Parent
    {
        get => _parent;
        init
        {
            if (Equals(_parent, value))
            {
                return;
            }

            _parent = value;
            NotifyOfPropertyChange(nameof(Parent));
        }
    }

    public ObservableRangeCollection<Country> Countries
    {
        get => _countries;
        init
        {
            if (Equals(_countries, value))
            {
                return;
            }

            _countries = value;
            // ConnectionState is computed from Countries, so replacing the collection announces it
            // too.
            NotifyOfPropertyChange(nameof(ConnectionState));
            NotifyOfPropertyChange(nameof(Countries));
            // ConnectionState changes on items of the new collection are forwarded through
            // OnConnectionStateChanged.
            _countries.SubscribeToPropertyChangedEvents(nameof(ConnectionState),
                OnConnectionStateChanged);
        }
    }

    public ObservableRangeCollection<Server> Servers
    {
        get => _servers;
        init
        {
            if (Equals(_servers, value))
            {
                return;
            }

            _servers = value;
            NotifyOfPropertyChange(nameof(Servers));
        }
    }

    public LorbeRel.Core.Models.Servers.ServerGroup Type
    {
        get => _type;
        init
        {
            if (_type == value)
            {
                return;
            }

            _type = value;
            // Name is derived from Type, so it is announced along with Type.
            NotifyOfPropertyChange(nameof(Name));
            NotifyOfPropertyChange(nameof(Type));
        }
    }

    /// <summary>
    /// Example: if the first country is Unknown and the second has a known state, the second
    /// country's state is returned; if all are Unknown or the list is empty, the result is
    /// ConnectionState.Default.
    /// </summary>
    public ConnectionState ConnectionState =>
        Countries.FirstOrDefault(x => x.ConnectionState.VpnState != ServerVpnState.Unknown)
            ?.ConnectionState
        ?? ConnectionState.Default;

    public TranslationKeys Name => Type.GetTranslationKey();

    public TranslationKeys Caption
    {
        get => _caption;
        set
        {
            if (_caption == value)
            {
                return;
            }

            _caption = value;
            NotifyOfPropertyChange(nameof(Caption));
        }
    }

    /// <summary>
    /// The getter is private, so views read the suffixed ids below; all of them are null while no
    /// id is set.
    /// </summary>
    public string? AutomationId
    {
        private get => _automationId;
        init
        {
            // Ordinal comparison: ids differing only by case count as a change.
            if (string.Equals(_automationId, value, StringComparison.Ordinal))
            {
                return;
            }

            _automationId = value;
            NotifyOfPropertyChange(nameof(TitleAutomationId));
            NotifyOfPropertyChange(nameof(CaptionAutomationId));
            NotifyOfPropertyChange(nameof(IconAutomationId));
            NotifyOfPropertyChange(nameof(AutomationId));
        }
    }

    /// <summary>
    /// Example: an AutomationId of "Group" gives "GroupTitle", "GroupSubtitle" and "GroupIcon".
    /// </summary>
    public string? TitleAutomationId => AutomationId is not null
        ? AutomationId + "Title"
        : null;

    public string? CaptionAutomationId => AutomationId is not null
        ? AutomationId + "Subtitle"
        : null;

    public string? IconAutomationId => AutomationId is not null
        ? AutomationId + "Icon"
        : null;

    /// <summary>
    /// The getter recomputes the state, so announcing the name is enough for bindings to pick up
    /// the new first known country.
    /// </summary>
    private void OnConnectionStateChanged(object? sender, PropertyChangedEventArgs args)
    {
        NotifyOfPropertyChange(nameof(ConnectionState));
    }
}
