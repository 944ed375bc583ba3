/*
 * Counts successful connections in the last three minutes, with regular connections and Meshnet
 * device connections tracked separately. Each success notification appends a UTC timestamp to the
 * matching array. Both the handlers and the count queries drop timestamps older than the window,
 * so reads stay current even without new events. Each array has its own AsyncLock, so the two
 * kinds never block each other.
 */
using MediatR;
using LorbeRel.Core.Concurrency;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.Services.Connection
{
    public class ConnectionSuccessCounter : IConnectionSuccessCounter,
        IHandleMessage<ConnectedSuccessNotification>,
        IHandleMessage<MeshnetConnectionToDeviceSuccessNotification>
    {
        /// <summary>
        /// Arrays are replaced, not mutated, on every add and filter, and are touched only while
        /// holding their matching lock.
        /// </summary>
        private DateTime[] _connectionTimesMeshnet = Array.Empty<DateTime>();
        private DateTime[] _connectionTimes = Array.Empty<DateTime>();
        /// <summary>
        /// The window size used by both filters; the "In3Minutes" method names are tied to this
        /// value.
        /// </summary>
        private const int RefreshIntervalInMinutes = 3;

        private readonly AsyncLock _lock;
        private readonly AsyncLock _lockMeshnet;

        public ConnectionSuccessCounter()
        {
            _lock = new AsyncLock();
            _lockMeshnet = new AsyncLock();
        }

        public async Task<int> ReturnSuccessConnectionCountIn3Minutes()
        {
            // The same lock as the handler, because FilterTime reassigns the array and would race
            // with a concurrent append.
            using (await _lock.LockAsync())
            {
                FilterTime();
                return _connectionTimes.Length;
            }
        }

        public async Task<int> ReturnMeshnetSuccessConnectionCountIn3Minutes()
        {
            using (await _lockMeshnet.LockAsync())
            {
                FilterTimeMeshnet();
                return _connectionTimesMeshnet.Length;
            }
        }

        public async Task Handle(ConnectedSuccessNotification message)
        {
            using (await _lock.LockAsync())
            {
                var time = DateTime.UtcNow;
                // Builds a new array one element longer on each success; the cost depends on how
                // many entries remain inside the window.
                _connectionTimes = _connectionTimes.Concat(new[] { time }).ToArray();

                FilterTime();
            }
        }

        public async Task Handle(MeshnetConnectionToDeviceSuccessNotification message)
        {
            using (await _lockMeshnet.LockAsync())
            {
                var time = DateTime.UtcNow;
                _connectionTimesMeshnet = _connectionTimesMeshnet.Concat(new[] { time }).ToArray();

                FilterTimeMeshnet();
            }
        }

        private void FilterTime()
        {
            // Example: at 12:00:00 the cutoff is 11:57:00, and since the test is strictly greater,
            // a success logged exactly at 11:57:00 is dropped.
            var beforeTime = DateTime.UtcNow.AddMinutes(-RefreshIntervalInMinutes);
            _connectionTimes = _connectionTimes.Where(x => x > beforeTime).ToArray();
        }

        private void FilterTimeMeshnet()
        {
            var beforeTime = DateTime.UtcNow.AddMinutes(-RefreshIntervalInMinutes);
            // Same rule as FilterTime, applied to the Meshnet timestamps under _lockMeshnet.
            _connectionTimesMeshnet = _connectionTimesMeshnet.Where(x => x > beforeTime).ToArray();
        }
    }
}
