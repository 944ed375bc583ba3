using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Discovery.PubSub
{
    /// <summary>
    /// Publish/subscribe across the IPC processes. It is an IPC service itself (the process's
    /// server router serves IPubSubReceiver from it): Publish sends the message to every server
    /// that discovery finds serving IPubSubReceiver, this process's own included, and each
    /// receiving host hands it to its subscribers of that type.
    /// </summary>
    public class PubSubHost : ISubscriber, IPublisher, IPubSubReceiver, IGrpcService<IPubSubReceiver>, IGrpcServiceBuilder
    {
        private readonly IPipeDiscovery _discovery;
        private readonly Dictionary<string, List<(Type type, Func<object, Task> handler)>> _handlers = new();

        public PubSubHost(IPipeDiscovery discovery)
        {
            _discovery = discovery;
        }

        public void Subscribe<T>(Func<T, Task> handler)
        {
            lock (_handlers)
            {
                var key = typeof(T).FullName;
                if (!_handlers.TryGetValue(key, out var list))
                {
                    _handlers[key] = list = new List<(Type, Func<object, Task>)>();
                }
                list.Add((typeof(T), message => handler((T)message)));
            }
        }

        public Task Publish<T>(T message)
        {
            var json = JsonConvert.SerializeObject(message);
            return _discovery.GetCaller<IPubSubReceiver>().InvokeAll(receiver => receiver.Receive(typeof(T).FullName, json));
        }

        public Task Receive(string typeName, string message)
        {
            (Type type, Func<object, Task> handler)[] handlers;
            lock (_handlers)
            {
                handlers = _handlers.TryGetValue(typeName, out var list) ? list.ToArray() : Array.Empty<(Type, Func<object, Task>)>();
            }
            return Task.WhenAll(handlers.Select(h => h.handler(JsonConvert.DeserializeObject(message, h.type))));
        }
    }
}
