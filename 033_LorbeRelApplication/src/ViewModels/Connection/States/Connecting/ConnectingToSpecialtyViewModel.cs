/*
 * Shows the connecting state for a specialty server group, whose label is translated when it is
 * read. The constructor registers a language-change handler that raises ServerGroupName again so
 * the label is translated anew. Dispose removes that same handler, so the two calls must stay
 * paired.
 */
using System;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.ViewModels.Connection.States.Connecting;

public class ConnectingToSpecialtyViewModel : BaseConnectingViewModel, IDisposable
{
	private readonly ITranslationProvider _translationProvider;

	private ServerGroup _serverGroup = ServerGroup.Undefined;

	private string _serverName = string.Empty;

	public ServerGroup ServerGroup
	{
		get
		{
			return _serverGroup;
		}
		private set
		{
			// ServerGroupName has no backing field, so it is notified here along with ServerGroup
			// to refresh the translated text.
			if (_serverGroup != value)
			{
				_serverGroup = value;
				NotifyOfPropertyChange("ServerGroupName");
				NotifyOfPropertyChange("ServerGroup");
			}
		}
	}

	public string ServerName
	{
		get
		{
			return _serverName;
		}
		private set
		{
			if (!string.Equals(_serverName, value, StringComparison.Ordinal))
			{
				_serverName = value;
				NotifyOfPropertyChange("ServerName");
			}
		}
	}

	public string ServerGroupName => ServerGroup.Translate();

	public ConnectingToSpecialtyViewModel(IOptionsMonitor<ConnectionFeatureConfig> featureConfig, IEventFacade eventFacade, ITranslationProvider translationProvider)
		: base(featureConfig, eventFacade)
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
	/// Only raises the notification; the translated text is produced again when a binding next
	/// reads ServerGroupName.
	/// </summary>
	private void OnLanguageChanged(object args, EventArgs eventArgs)
	{
		NotifyOfPropertyChange("ServerGroupName");
	}

	public void Dispose()
	{
		// Passes the same method group used in the constructor, so the registration made there is
		// undone.
		_translationProvider.StopExecutingOnLanguageChanged(OnLanguageChanged);
	}
}
