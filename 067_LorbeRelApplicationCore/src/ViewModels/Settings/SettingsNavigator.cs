/*
 * Base conductor for settings screens: each OpenSettingsMessage is handled by passing its
 * requested setting and the cancellation token to the subclass's GoToSettingsPage.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.ViewModels.Settings;

public abstract class SettingsNavigator : Conductor<ISettingsBreadcrumb>.Collection.OneActive,
        IHandle<OpenSettingsMessage>
{
    /// <summary>
    /// Implementations decide how a SettingType maps to a page and how to show it.
    /// </summary>
    protected abstract Task GoToSettingsPage(SettingType targetSetting, CancellationToken cancellationToken = default);

    public virtual async Task HandleAsync(OpenSettingsMessage message, CancellationToken cancellationToken)
    {
        await GoToSettingsPage(message.RequestedSetting, cancellationToken);
    }
}
