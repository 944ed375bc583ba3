using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Melranex.Communication.Ipc.Annotations;
using Newtonsoft.Json;

namespace Melranex.Communication.Ipc.Routing.Common
{
    /// <summary>
    /// A registered service object; calls its methods by name with JSON arguments.
    /// </summary>
    public class CachedImplementor
    {
        private readonly ConcurrentDictionary<(string, int), MethodInfo> _methods = new();

        public object Instance { get; }

        public CachedImplementor(object instance)
        {
            Instance = instance;
        }

        public object Invoke(GrpcRequestMessage request, string methodName)
        {
            var arguments = request.Arguments ?? Array.Empty<string>();
            var method = _methods.GetOrAdd((methodName, arguments.Length), key => FindMethod(key.Item1, key.Item2));
            var parameters = method.GetParameters();
            var values = new object[parameters.Length];
            for (var i = 0; i < parameters.Length; i++)
            {
                values[i] = JsonConvert.DeserializeObject(arguments[i], parameters[i].ParameterType);
            }
            return method.Invoke(Instance, values);
        }

        private MethodInfo FindMethod(string name, int argumentCount)
        {
            var type = Instance.GetType();
            return type.GetMethods().Concat(type.GetInterfaces().SelectMany(i => i.GetMethods()))
                       .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argumentCount)
                   ?? throw new MelranexClientGrpcException($"Method '{name}' with {argumentCount} arguments is NOT IMPLEMENTED on server", ErrorCode.MethodNotFoundOnServer);
        }
    }
}
