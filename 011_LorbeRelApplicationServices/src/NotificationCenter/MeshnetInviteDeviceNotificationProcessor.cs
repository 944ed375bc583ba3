/*
 * Handles notification-center payloads for Meshnet device invites and accepted invites, reading a
 * token from the first action URL. With Meshnet disabled, the notification is shown without any
 * token check and a pending-invitations event is published. Otherwise the token must match a
 * received invite, or for an accepted invite its own value, before the notification is shown and
 * an invitation-list refresh event is published. Showing the notification rewrites the payload in
 * place with localized text, first for the push presenter, then for the in-app presenter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Resources;

namespace LorbeRel.Application.Services.NotificationCenter
{
    public class MeshnetInviteDeviceNotificationProcessor : INotificationProcessor
    {
        private readonly IPushNotificationPresenter _pushNotificationPresenter;
        private readonly IInAppNotificationPresenter _inAppNotificationPresenter;
        private readonly IMeshnetDeviceRepository _meshnetDeviceRepository;
        private readonly BrareVan.Communication.InProcess.IEventFacade _eventFacade;
        private readonly IMeshnetService _service;

        public MeshnetInviteDeviceNotificationProcessor(
                IPushNotificationPresenter pushNotificationPresenter,
                IInAppNotificationPresenter inAppNotificationPresenter,
                IMeshnetDeviceRepository meshnetDeviceRepository,
                BrareVan.Communication.InProcess.IEventFacade eventFacade,
                IMeshnetService service)
        {
            _pushNotificationPresenter = pushNotificationPresenter;
            _inAppNotificationPresenter = inAppNotificationPresenter;
            _meshnetDeviceRepository = meshnetDeviceRepository;
            _eventFacade = eventFacade;
            _service = service;
        }

        public bool CanProcess(NotificationCenterPayload payload)
        {
            return payload.IsOfType(InAppNotificationEventType.MeshnetInviteDevice)
                || payload.IsOfType(InAppNotificationEventType.MeshnetInviteDeviceAccepted);
        }

        public async Task Process(NotificationCenterPayload payload)
        {
            var token = GetParam("token", payload?.Message?.UserNotification?.Actions?.First().Url);
            // In the disabled state neither the token nor the received invites are consulted, and
            // the notification is always shown.
            if (await _service.GetMeshnetState() == MeshnetState.Disabled)
            {
                await PublishNotifications(payload);
                _eventFacade.PublishAndForget(new ShowPendingInvitationsBlock());
                return;
            }

            var receivedInvites = await _meshnetDeviceRepository.GetReceivedInvites();
            var tokens = receivedInvites.Select(x => x.Token).ToArray();
            
            if (payload != null && payload.IsOfType(InAppNotificationEventType.MeshnetInviteDeviceAccepted))
            {
                // For an accepted invite the received list is replaced by the payload's own token,
                // so the match below succeeds whenever that token is non-empty. The type is then
                // rewritten so the presenters treat the payload as a plain invite.
                tokens = [token];
                payload.Message.Data.Event.Type = InAppNotificationEventType.MeshnetInviteDevice;
            }

            // The array is empty only when no invites were received and the payload is not an
            // accepted invite, so nothing is shown.
            if (tokens.Length == 0)
            {
                return;
            }

            // An empty token shows nothing even when invites exist.
            if (!string.IsNullOrEmpty(token) && tokens.Contains(token))
            {
                await PublishNotifications(payload);
                _eventFacade.PublishAndForget(new RefreshMeshnetInvitationList());
            }
        }

        private async Task PublishNotifications(NotificationCenterPayload payload)
        {
            // Both adjust methods change and return the same payload object, and the push
            // presenter finishes before the in-app fields are rewritten. A null payload skips both
            // presenters.
            var payloadForPush = AdjustToastNotificationData(payload);
            if (payloadForPush != null)
            {
                await _pushNotificationPresenter.ProcessNotification(payloadForPush);
            }

            var payloadForInApp = AdjustInAppNotificationData(payload);
            if (payloadForInApp != null)
            {
                await _inAppNotificationPresenter.ProcessNotification(payloadForInApp);
            }
        }
        
        /// <summary>
        /// Takes everything after the first '?' and reads one query parameter. Example:
        /// "a?token=abc&amp;x=1" yields "token=abc&amp;x=1", so "token" gives "abc". With no '?',
        /// IndexOf returns -1 and the whole string is parsed. Null data or a missing parameter
        /// gives an empty string, never null.
        /// </summary>
        private string GetParam(string param, string data)
        {
            return data == null ? string.Empty : HttpUtility.ParseQueryString(data.Substring(data.IndexOf('?') + 1))[param] ?? string.Empty;
        }
        
        private NotificationCenterPayload AdjustToastNotificationData(NotificationCenterPayload payload)
        {
            if (payload?.Message?.UserNotification?.Actions?[0] != null)
            {
                payload.Message.UserNotification.Actions[0].Name =
                    TranslationKeys.WhatIsMeshnet.GetEnumValue();
            }

            if (payload?.Message?.UserNotification != null)
            {
                var data = payload?.Message?.Data?.Event?.Attributes?.Body;
                payload.Message.UserNotification.Title = TranslationKeys.MeshnetInviteTitle.GetEnumValue();
                // The original event body fills the localized body template. Event attributes are
                // left untouched here, so the in-app step still formats from the original body
                // text.
                payload.Message.UserNotification.Body = string.Format(TranslationKeys.MeshnetInviteBody.GetEnumValue(), data);
            }

            return payload;
        }

        /// <summary>
        /// Mirrors the toast adjustment but writes the title, body and call-to-action name into the
        /// event attributes rather than the user notification.
        /// </summary>
        private NotificationCenterPayload AdjustInAppNotificationData(NotificationCenterPayload payload)
        {
            if (payload?.Message?.UserNotification?.Actions?[0] != null)
            {
                payload.Message.Data.Event.Attributes.CtaName =
                    TranslationKeys.WhatIsMeshnet.GetEnumValue();
            }

            if (payload?.Message?.UserNotification != null)
            {
                var data = payload?.Message?.Data?.Event?.Attributes?.Body;
                payload.Message.Data.Event.Attributes.Title = TranslationKeys.MeshnetInviteTitle.GetEnumValue();
                payload.Message.Data.Event.Attributes.Body = string.Format(TranslationKeys.MeshnetInviteBody.GetEnumValue(), data);
            }

            return payload;
        }
    }
}
