using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using ThreatProtectionService.Core.Interfaces;
using ThreatProtectionService.Core.Messages;

namespace ThreatProtectionService.Domain.Services
{
    /// <summary>
    /// Hands the token the app sent to every feature service; each keeps it for its next start.
    /// </summary>
    public class SetTokenMessageHandler : INotificationHandler<SetTokenMessage>
    {
        private readonly IEnumerable<IThreatProtectionService> _services;

        public SetTokenMessageHandler(IEnumerable<IThreatProtectionService> services)
        {
            _services = services;
        }

        public Task Handle(SetTokenMessage notification, CancellationToken cancellationToken)
        {
            foreach (var service in _services)
            {
                service.SetToken(notification.Token);
            }
            return Task.CompletedTask;
        }
    }
}
