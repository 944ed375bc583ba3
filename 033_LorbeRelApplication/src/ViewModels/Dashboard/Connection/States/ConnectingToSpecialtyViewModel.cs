/*
 * The connecting-state counterpart of the specialty connected view: it keeps the server name and
 * server group for display while a connection is set up, and exposes the group's translated name
 * separately. The constructor subscribes OnLanguageChanged to language changes and Dispose
 * unsubscribes it, so each instance holds that subscription from construction until it is
 * disposed.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Localization;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Models.Internet;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States;

public class ConnectingToSpecialtyViewModel : BaseConnectingViewModel, IDisposable
{
    private readonly ITranslationProvider _translationProvider;

    public ServerGroup ServerGroup
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            // ServerGroupName is derived from ServerGroup, so it is announced here whenever the
            // group actually changes.
            NotifyOfPropertyChange(nameof(ServerGroupName));
            NotifyOfPropertyChange(nameof(ServerGroup));
        }
    } = ServerGroup.P2P;

    public string ServerName
    {
        get;
        private set
        {
            if (string.Equals(field, value, StringComparison.Ordinal))
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ServerName));
        }
    } = string.Empty;

    /// <summary>
    /// Recomputed on each read through GetTranslation, so the text follows the current language
    /// once a notification prompts the view to read it again.
    /// </summary>
    public string ServerGroupName => ServerGroup.GetTranslation();

    public ConnectingToSpecialtyViewModel(
        IEventFacade eventFacade,
        IVpnConnectionController vpnConnectionController,
        ITranslationProvider translationProvider)
        : base(eventFacade, vpnConnectionController)
    {
        _translationProvider = translationProvider;
        _translationProvider.ExecuteOnLanguageChanged(OnLanguageChanged);
    }

    public ConnectingToSpecialtyViewModel WithServer(string serverName)
    {
        ServerName = serverName;

        return this;
    }

    public ConnectingToSpecialtyViewModel WithServerGroup(ServerGroup serverGroup)
    {
        ServerGroup = serverGroup;

        return this;
    }

    /// <summary>
    /// Raises only ServerGroupName, because ServerName is not translated and needs no refresh.
    /// </summary>
    private void OnLanguageChanged(object args, EventArgs eventArgs)
    {
        NotifyOfPropertyChange(nameof(ServerGroupName));
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
    }
}
