/*
 * Runs the notification-center MQTT connection. ConnectMqtt starts a periodic keep-alive and
 * connects, DisconnectMqtt stops both, and every step that touches the client, the opt-in or the
 * subscription set runs under one async lock. A connect fetches a new opt-in only when none is
 * held or the user's app id has changed. SyncSubscriptions takes the lock itself, so callers run
 * it only after releasing theirs. Incoming messages are parsed, stored, acknowledged as delivered
 * and raised to listeners, and acknowledgements are published without the caller waiting on them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Mqtt.Contracts;
using Microsoft.Extensions.Logging;
using MQTTnet;
using MQTTnet.Protocol;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.PeriodicTasks;

namespace LorbeRel.Infrastructure.NotificationCenter;

/// <summary>
/// The notification center's MQTT channel (MQTTnet). Connecting asks the API for the user's
/// opt-in (broker endpoint and credentials) and subscribes to the user's own topic (the app user
/// id) and to the tags the tag providers give; SyncSubscriptions brings the tags up to date. Each
/// message received is kept in the history, acknowledged as delivered and raised as
/// NotificationCenterMessageReceived. Acknowledgements are published to the ack topic as JSON
/// with the message id, the track type and the app user id. The periodic work reconnects a
/// dropped connection and renews credentials that have expired.
/// </summary>
public class NotificationCenterClient : INotificationCenterClient, IDisposable
{
    /// <summary>
    /// The topic acknowledgements are published to (an internal value chosen here).
    /// </summary>
    public const string AckTopic = "ack";

    private readonly INotificationCenterApiClient _apiClient;
    private readonly IUniqueMachineUserIdGenerator _userIdGenerator;
    private readonly IMqttSubscriptionTagProvider _tagProvider;
    private readonly BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser _currentUser;
    private readonly ILogger<NotificationCenterClient> _logger;
    private readonly MqttClientFactory _factory = new();
    /// <summary>
    /// One client is kept for the whole object, and connections open and close on it. The message
    /// handler is attached once, in the constructor.
    /// </summary>
    private readonly IMqttClient _client;
    /// <summary>
    /// Code holding this lock calls only the Locked helpers. SyncSubscriptions is awaited after the
    /// using block has ended.
    /// </summary>
    private readonly AsyncLock _lock = new();
    private readonly IPeriodicTask _periodicTask;
    /// <summary>
    /// Topics subscribed on the current connection. The set is emptied on every connect and
    /// disconnect, so the next sync subscribes again from scratch.
    /// </summary>
    private readonly HashSet<string> _subscribedTopics = new();
    /// <summary>
    /// The broker endpoint and credentials. They are kept across reconnects until they expire, the
    /// app user id changes, or TryRevokeToken drops them.
    /// </summary>
    private OptIn? _optIn;
    private string? _appUserId;
    /// <summary>
    /// Tells the periodic task whether a lost connection should be restored. DisconnectMqtt sets it
    /// to false, so a tick already waiting on the lock returns without reconnecting.
    /// </summary>
    private bool _keepConnected;

    public NotificationCenterClient(
        INotificationCenterApiClient apiClient,
        IUniqueMachineUserIdGenerator userIdGenerator,
        INotificationCenterHistory history,
        IMqttSubscriptionTagProvider tagProvider,
        BrareVan.LorbeRel.Security.Contracts.Models.Users.ICurrentUser currentUser,
        INotificationCenterPeriodicTaskDurationProvider durationProvider,
        IPeriodicTaskFactory periodicTaskFactory,
        ILogger<NotificationCenterClient> logger)
    {
        _apiClient = apiClient;
        _userIdGenerator = userIdGenerator;
        History = history;
        _tagProvider = tagProvider;
        _currentUser = currentUser;
        _logger = logger;
        _client = _factory.CreateMqttClient();
        _client.ApplicationMessageReceivedAsync += OnMessageReceived;
        // Created here but not started; ConnectMqtt starts it.
        _periodicTask = periodicTaskFactory.Create(durationProvider.GetPeriodicTaskDuration());
    }

    public INotificationCenterHistory History { get; }

    public event EventHandler<NotificationCenterMessageReceivedArgs>? NotificationCenterMessageReceived;

    /// <summary>
    /// Does nothing for a user who is not logged in, or when the API gives no opt-in.
    /// </summary>
    public async Task ConnectMqtt()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            _keepConnected = true;
            if (!_periodicTask.IsRunning)
            {
                _periodicTask.Start(KeepConnected);
            }

            // ConnectLocked logs connect failures instead of throwing, so the keep-alive is
            // already running even when this first attempt fails.
            await ConnectLocked(CancellationToken.None).ConfigureAwait(false);
        }

        // SyncSubscriptions returns at once if the connect did not succeed.
        await SyncSubscriptions().ConfigureAwait(false);
    }

    public async Task DisconnectMqtt()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            _keepConnected = false;
            _periodicTask.Stop();
            await DisconnectLocked().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// The API has no call to revoke broker credentials, so the credentials held here are
    /// dropped and the connection closed: the next connect asks for new ones.
    /// </summary>
    public async Task TryRevokeToken()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            _optIn = null;
            _appUserId = null;
            // _keepConnected is left as it is, so while it is set the next periodic tick
            // reconnects with a freshly fetched opt-in.
            await DisconnectLocked().ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Subscribes to the topics that are new and unsubscribes from those no longer given; a
    /// failure is logged and retried on the next sync.
    /// </summary>
    public async Task SyncSubscriptions()
    {
        using (await _lock.LockAsync().ConfigureAwait(false))
        {
            // Without a connection or a known app user id there is nothing to sync. The next
            // successful reconnect made by the periodic task syncs again.
            if (!_client.IsConnected || _appUserId == null)
            {
                return;
            }

            try
            {
                var tags = await _tagProvider.GetTagsToSubscribe().ConfigureAwait(false);
                // The user's own id is always subscribed alongside the tags. Blank tags are
                // dropped, and duplicates collapse in the set.
                var wanted = tags.Append(_appUserId)
                    .Where(t => !string.IsNullOrWhiteSpace(t))
                    .ToHashSet(StringComparer.Ordinal);

                foreach (var topic in wanted.Where(t => !_subscribedTopics.Contains(t)).ToArray())
                {
                    var subscribe = _factory.CreateSubscribeOptionsBuilder()
                        .WithTopicFilter(topic, MqttQualityOfServiceLevel.AtLeastOnce)
                        .Build();
                    await _client.SubscribeAsync(subscribe, CancellationToken.None).ConfigureAwait(false);
                    // A topic is recorded only after its subscribe succeeds. If a subscribe
                    // throws, that topic and the ones after it stay pending for the next sync.
                    _subscribedTopics.Add(topic);
                }

                // ToArray copies the topics first, because removing from the set while enumerating
                // it would throw.
                foreach (var topic in _subscribedTopics.Where(t => !wanted.Contains(t)).ToArray())
                {
                    var unsubscribe = _factory.CreateUnsubscribeOptionsBuilder().WithTopicFilter(topic).Build();
                    await _client.UnsubscribeAsync(unsubscribe, CancellationToken.None).ConfigureAwait(false);
                    _subscribedTopics.Remove(topic);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to sync the notification center subscriptions");
            }
        }
    }

    /// <summary>
    /// Fire and forget: a failed acknowledgement is logged, never thrown to the caller.
    /// </summary>
    public void SendUserAck(string messageId, AckTrackTypes trackType)
    {
        // A Cleared ack also marks the stored history item, even when the client is offline and
        // the publish is skipped.
        if (trackType == AckTrackTypes.Cleared)
        {
            History.MarkHistoryItemAsCleared(messageId);
        }

        // The task is not awaited; PublishAck catches and logs its own errors.
        PublishAck(messageId, trackType).SafeIgnore();
    }

    public void Dispose()
    {
        // The periodic task, which uses the client, is disposed before the client.
        _periodicTask.Dispose();
        _client.Dispose();
    }

    private async Task KeepConnected(CancellationToken ct)
    {
        bool reconnected;
        using (await _lock.LockAsync(ct).ConfigureAwait(false))
        {
            if (!_keepConnected)
            {
                return;
            }

            // ExpiresAt is converted to UTC before the comparison, so a local or unspecified kind
            // is treated as local time.
            var expired = _optIn != null && _optIn.ExpiresAt.ToUniversalTime() <= DateTime.UtcNow;
            if (_client.IsConnected && !expired)
            {
                return;
            }

            // Expired credentials are dropped and the connection closed, so ConnectLocked below
            // fetches a new opt-in before reconnecting.
            if (expired)
            {
                _optIn = null;
                await DisconnectLocked().ConfigureAwait(false);
            }

            reconnected = await ConnectLocked(ct).ConfigureAwait(false);
        }

        // Subscriptions are synced only after a reconnect that succeeded, and outside the lock.
        if (reconnected)
        {
            await SyncSubscriptions().ConfigureAwait(false);
        }
    }

    private async Task<bool> ConnectLocked(CancellationToken ct)
    {
        // Being connected already counts as success, so a repeated ConnectMqtt does not reconnect
        // and only syncs subscriptions.
        if (_client.IsConnected)
        {
            return true;
        }

        try
        {
            var user = _currentUser.User;
            if (!user.IsLoggedIn())
            {
                return false;
            }

            var appUserId = _userIdGenerator.GetUniqueAppUserId(user);
            // Example: an opt-in held for the same app user id is reused. After a user switch the
            // id differs, so a new opt-in is fetched.
            if (_optIn == null || _appUserId != appUserId)
            {
                var optIn = await _apiClient.GetOptInData(appUserId, ct).ConfigureAwait(false);
                if (!optIn.Success || optIn.Value?.Endpoint == null)
                {
                    _logger.LogWarning("No notification center opt-in: {Error}", optIn.Error);
                    return false;
                }

                _optIn = optIn.Value;
                _appUserId = appUserId;
            }

            // The set is emptied before connecting, so the following sync subscribes to every
            // wanted topic on the new connection.
            _subscribedTopics.Clear();
            await _client.ConnectAsync(BuildOptions(_optIn, appUserId), ct).ConfigureAwait(false);
            return true;
        }
        catch (Exception e) when (e is not OperationCanceledException || !ct.IsCancellationRequested)
        {
            _logger.LogError(e, "Failed to connect to the notification center");
            return false;
        }
    }

    private async Task DisconnectLocked()
    {
        // Emptied even when already disconnected, so the set never lists topics from a closed
        // connection.
        _subscribedTopics.Clear();
        if (!_client.IsConnected)
        {
            return;
        }

        try
        {
            await _client.DisconnectAsync().ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to disconnect from the notification center");
        }
    }

    /// <summary>
    /// ws/wss endpoints are reached over WebSocket, any other over TCP; wss, mqtts and ssl use
    /// TLS.
    /// </summary>
    private static MqttClientOptions BuildOptions(OptIn optIn, string appUserId)
    {
        var endpoint = optIn.Endpoint;
        var builder = new MqttClientOptionsBuilder()
            .WithClientId(appUserId)
            .WithCredentials(optIn.UserName, optIn.Password)
            .WithCleanSession(false);

        builder = endpoint.Scheme is "ws" or "wss"
            ? builder.WithWebSocketServer(o => o.WithUri(endpoint.ToString()))
            : builder.WithTcpServer(endpoint.Host, endpoint.IsDefaultPort || endpoint.Port <= 0 ? null : endpoint.Port);

        if (endpoint.Scheme is "wss" or "mqtts" or "ssl")
        {
            builder = builder.WithTlsOptions(o => o.UseTls());
        }

        return builder.Build();
    }

    private Task OnMessageReceived(MqttApplicationMessageReceivedEventArgs e)
    {
        var topic = e.ApplicationMessage.Topic;
        // The raw text is what gets stored, so later readers such as MarkHistoryItemAsCleared
        // parse it again.
        var text = e.ApplicationMessage.ConvertPayloadToString();
        try
        {
            var payload = JsonSerializer.Deserialize<NotificationCenterPayload>(text);
            // A message that parses to no content is logged and dropped: it is not stored,
            // acknowledged or raised.
            if (payload?.Message == null)
            {
                _logger.LogWarning("Ignored a notification center message without content on {Topic}", topic);
                return Task.CompletedTask;
            }

            History.Add(new NotificationCenterHistoryItem(Guid.NewGuid(), text, topic));

            var messageId = payload.Message.Data?.Metadata?.MessageId;
            if (!string.IsNullOrEmpty(messageId))
            {
                PublishAck(messageId, AckTrackTypes.Delivered).SafeIgnore();
            }

            // An exception thrown by a listener is caught and logged below, after the message has
            // already been stored and its ack started.
            NotificationCenterMessageReceived?.Invoke(this, new NotificationCenterMessageReceivedArgs(topic, payload));
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle a notification center message on {Topic}", topic);
        }

        return Task.CompletedTask;
    }

    private async Task PublishAck(string messageId, AckTrackTypes trackType)
    {
        try
        {
            // While disconnected, the ack is skipped rather than queued for later.
            if (!_client.IsConnected)
            {
                return;
            }

            // Example: a Delivered ack for id m1 serializes as
            // {"message_id":"m1","track_type":"delivered","target_uid":…}. target_uid is an empty
            // string once TryRevokeToken has cleared the app user id.
            var ack = JsonSerializer.Serialize(new Dictionary<string, string>
            {
                ["message_id"] = messageId,
                ["track_type"] = trackType.ToString().ToLowerInvariant(),
                ["target_uid"] = _appUserId ?? string.Empty
            });
            var message = new MqttApplicationMessageBuilder()
                .WithTopic(AckTopic)
                .WithPayload(ack)
                .WithQualityOfServiceLevel(MqttQualityOfServiceLevel.AtLeastOnce)
                .Build();
            await _client.PublishAsync(message, CancellationToken.None).ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to acknowledge notification center message {MessageId}", messageId);
        }
    }
}
