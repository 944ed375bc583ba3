/*
 * View model for an error notification's text: a heading, a sub-heading and an optional support
 * link opened in a browser through a command. Each setter ignores a value that is ordinal-equal to
 * the current one and otherwise raises change notification; the link setters also notify HasLink,
 * which is true only when both link parts are non-blank. ToString builds the screen-reader text
 * from a localized prefix followed by the heading and sub-heading.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Application.Commands;
using static LorbeRel.Resources.TranslationKeys;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.ViewModels.Login.Notifications;

public class ErrorNotificationViewModel : PropertyChangedBase
{
    private readonly IBrowser _browser;
    
    private string? _heading;
    private string? _subHeading;
    private string? _linkText;
    private string? _linkUrl;

    public string? Heading
    {
        get => _heading;
        set
        {
            // Ordinal comparison means a value that differs only in letter case still counts as a
            // change and raises notification.
            if (string.Equals(_heading, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _heading = value;
            NotifyOfPropertyChange(nameof(Heading));
        }
    }

    public string? SubHeading
    {
        get => _subHeading;
        set
        {
            if (string.Equals(_subHeading, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _subHeading = value;
            NotifyOfPropertyChange(nameof(SubHeading));
        }
    }

    public string? LinkText
    {
        get => _linkText;
        set
        {
            if (string.Equals(_linkText, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _linkText = value;
            // HasLink is computed from both link properties, so each of their setters has to raise
            // it.
            NotifyOfPropertyChange(nameof(HasLink));
            NotifyOfPropertyChange(nameof(LinkText));
        }
    }

    public string? LinkUrl
    {
        get => _linkUrl;
        set
        {
            if (string.Equals(_linkUrl, value, System.StringComparison.Ordinal))
            {
                return;
            }

            _linkUrl = value;
            NotifyOfPropertyChange(nameof(HasLink));
            NotifyOfPropertyChange(nameof(LinkUrl));
        }
    }

    public IAsyncRelayCommand OpenSupportPageCommand { get; }

    /// <summary>
    /// Example: LinkText "Help" with a LinkUrl of only spaces gives false, so the link counts as
    /// absent.
    /// </summary>
    public bool HasLink => !string.IsNullOrWhiteSpace(LinkText) && !string.IsNullOrWhiteSpace(LinkUrl);

    public ErrorNotificationViewModel(IBrowser browser,
        ICommandFactory commandFactory,
        string? heading,
        string? subHeading,
        string? linkText,
        string? linkUrl)
    {
        _browser = browser;
        // Assigning through the setters raises notifications, but nothing can be subscribed yet
        // while the constructor runs.
        Heading = heading;
        SubHeading = subHeading;
        LinkText = linkText;
        LinkUrl = linkUrl;
        OpenSupportPageCommand = commandFactory.Create(
            nameof(OpenSupportPageCommand),
            OpenSupportPageUrl);
    }

    /// <summary>
    /// Example: heading "A" and sub-heading "B" give the localized prefix followed by " A, B.".
    /// </summary>
    public override string ToString() =>
        $"{Id_ScreenReader_Dashboard_ModalSomeThingWentWrong.GetEnumValue()} {Heading}, {SubHeading}.";

    private async Task OpenSupportPageUrl(CancellationToken ct)
    {
        // Reads the field when the command runs, so it opens the URL set most recently, not the
        // one passed to the constructor.
        await _browser.Open(_linkUrl!);
    }
}
