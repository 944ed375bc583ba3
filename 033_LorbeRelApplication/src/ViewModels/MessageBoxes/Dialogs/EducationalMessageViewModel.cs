/*
 * Shows one of two A/B-tested versions of an educational message box. The AbGroup passed in picks
 * the translation keys for the title, body and three bullet points, plus a form reference. That
 * form reference tags every analytics event the dialog sends. Both commands log a click and then
 * close the dialog through the base button handlers. Activation logs a screen-shown event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.AbTesting;
using LorbeRel.Application.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Resources;
using LorbeRel.Core.Interfaces.Analytics.AbGroupTesting;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

public class EducationalMessageViewModel : BaseMessageBoxViewModel
{
    private readonly IBridaLiaAnalytics _analytics;

    public EducationalMessageViewModel(
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory,
        AbGroup group)
    {
        this._analytics = analytics;

        // The string names given to the command factory are separate from the property names the
        // view binds to.
        this.StayConnectedCommand = commandFactory.Create("StayConnectedCommand", this.StayConnected);
        this.DisconnectCommand = commandFactory.Create("DisconnectCommand", this.Disconnect);

        // Only groups A and B are handled. Any other value throws during construction, so a new
        // group needs its own case with keys and a form reference.
        switch (group)
        {
            case AbGroup.A:
                this.TitleKey = TranslationKeys.EduPaymentFailedPopupTitleA;
                this.BodyKey = TranslationKeys.EduPaymentFailedPopupParagraphA;
                this.BulletPoint1Key = TranslationKeys.EduPaymentFailedPopupPointsABulletPoint1;
                this.BulletPoint2Key = TranslationKeys.EduPaymentFailedPopupPointsABulletPoint2;
                this.BulletPoint3Key = TranslationKeys.EduPaymentFailedPopupPointsABulletPoint3;
                this.FormReference = "edu_message_a";
                break;

            case AbGroup.B:
                this.TitleKey = TranslationKeys.EduPaymentFailedPopupTitleB;
                this.BodyKey = TranslationKeys.EduPaymentFailedPopupParagraphB;
                this.BulletPoint1Key = TranslationKeys.EduPaymentFailedPopupPointsBBulletPoint1;
                this.BulletPoint2Key = TranslationKeys.EduPaymentFailedPopupPointsBBulletPoint2;
                this.BulletPoint3Key = TranslationKeys.EduPaymentFailedPopupPointsBBulletPoint3;
                this.FormReference = "edu_message_b";
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(group), group, null);
        }
    }

    public TranslationKeys TitleKey { get; }

    public TranslationKeys BodyKey { get; }

    public TranslationKeys BulletPoint1Key { get; }

    public TranslationKeys BulletPoint2Key { get; }

    public TranslationKeys BulletPoint3Key { get; }

    public string FormReference { get; }

    public IAsyncRelayCommand StayConnectedCommand { get; }

    public IAsyncRelayCommand DisconnectCommand { get; }

    /// <summary>
    /// "Stay connected" goes to the secondary button handler. The click is logged before awaiting,
    /// so it is recorded even if the handler fails.
    /// </summary>
    private async Task StayConnected(CancellationToken ct)
    {
        this._analytics.ButtonClicked(this.FormReference, "stay_connected");
        await this.OnSecondaryButtonClicked();
    }

    /// <summary>
    /// "Disconnect" goes to the primary button handler, with the click logged first in the same
    /// way.
    /// </summary>
    private async Task Disconnect(CancellationToken ct)
    {
        this._analytics.ButtonClicked(this.FormReference, "disconnect");
        await this.OnPrimaryButtonClicked();
    }

    /// <summary>
    /// Base activation is awaited first, so the screen-shown event fires only after it finishes. It
    /// is logged again on every activation.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        this._analytics.TabOrScreenShown(this.FormReference, "educational_message");
    }
}
