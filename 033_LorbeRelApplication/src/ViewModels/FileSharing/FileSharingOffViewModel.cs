/*
 * Backs the screen shown while file sharing is off. It hosts a Meshnet toggle component that this
 * screen conducts, with a file-sharing subtitle. Its two hyperlink handlers each publish a
 * learn-more analytics event, differing only in the card tag, then open the how-to-share-files
 * documentation page.
 */
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Application.ViewModels.MeshnetShared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.FileSharing;

public class FileSharingOffViewModel : Caliburn.Micro.Screen
{
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentation;
    private readonly IEventFacade _eventFacade;

    public MeshnetToggleComponentViewModel MeshnetToggleComponent { get; }

    public FileSharingOffViewModel(
        IMeshnetDocumentationUrlsHandler meshnetDocumentation,
        MeshnetToggleComponentViewModel meshnetToggleComponent,
        IEventFacade eventFacade
    )
    {
        _meshnetDocumentation = meshnetDocumentation;
        MeshnetToggleComponent = meshnetToggleComponent;
        _eventFacade = eventFacade;
        // ConductWith ties the toggle's activation and deactivation to this screen's, so the
        // toggle activates with the page.
        MeshnetToggleComponent.ConductWith(this);
        MeshnetToggleComponent.Parent = this;
        MeshnetToggleComponent.Subtitle = TranslationKeys.MeshnetPageFtpTurnOnSectionSubTitle;
    }

    public async Task WithoutLimitsHyperlink()
    {
        // The analytics publish is not awaited, so the documentation page opens without waiting
        // for it.
        _eventFacade
            .PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Hyperlink, "learn_more", "file_sharing_view", "card1"))
            .SafeIgnore();
        await OpenMoreAboutPage();
    }

    public async Task NoQualityLossHyperlink()
    {
        _eventFacade
            .PublishAsync(new AnalyticsEvent(UIAnalyticItemType.Hyperlink, "learn_more", "file_sharing_view", "card2"))
            .SafeIgnore();
        await OpenMoreAboutPage();
    }

    private async Task OpenMoreAboutPage()
    {
        await _meshnetDocumentation.OpenHowToShareFilePage();
    }
}
