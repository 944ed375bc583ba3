/*
 * Keeps one correlation GUID per async flow: TrySet gives the current flow a fresh one only when
 * it has none, and CorrelationId reads it back.
 */
using System;
using System.Threading;

namespace LorbeRel.Infrastructure.Messaging
{
    public static class MessagingExecutionContext
    {
        private static readonly AsyncLocal<Guid> _identifier = new AsyncLocal<Guid>();

        public static void TrySet()
        {
            if (_identifier.Value == default)
            {
                _identifier.Value = Guid.NewGuid();
            }
        }

        public static Guid CorrelationId =>
            _identifier.Value;
    }
}
