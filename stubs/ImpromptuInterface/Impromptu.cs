// Stand-in for the ImpromptuInterface package (not served by NuGet): ActLike makes an interface
// proxy whose calls go to the original object, through TryInvokeMember when it is a
// DynamicObject, else to its method of the same name.
using System;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace ImpromptuInterface
{
    public interface IActLikeProxy
    {
        dynamic Original { get; }
    }

    public static class Impromptu
    {
        public static T ActLike<T>(object originalDynamic) where T : class
        {
            var proxy = DispatchProxy.Create<T, ActLikeProxy>();
            ((ActLikeProxy)(object)proxy).Target = originalDynamic;
            return proxy;
        }

        /// <summary>
        /// otherInterfaces is ignored here, so the proxy implements only T; ImpromptuInterface also
        /// makes the proxy implement each listed interface.
        /// </summary>
        public static T ActLike<T>(this object originalDynamic, params Type[] otherInterfaces) where T : class =>
            ActLike<T>(originalDynamic);
    }

    public class ActLikeProxy : DispatchProxy, IActLikeProxy
    {
        internal object Target;

        public dynamic Original => Target;

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.DeclaringType == typeof(IActLikeProxy))
            {
                return Target;
            }
            if (Target is DynamicObject dynamicObject)
            {
                // A property on T reaches this point as a get_ or set_ method call;
                // ImpromptuInterface sends it to TryGetMember or TrySetMember instead.
                var binder = new Binder(targetMethod.Name, args.Length);
                if (dynamicObject.TryInvokeMember(binder, args, out var result))
                {
                    return result;
                }
            }
            var method = Target.GetType().GetMethods().FirstOrDefault(m => m.Name == targetMethod.Name && m.GetParameters().Length == args.Length)
                         ?? throw new MissingMethodException(Target.GetType().FullName, targetMethod.Name);
            try
            {
                return method.Invoke(Target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                throw e.InnerException;
            }
        }

        private class Binder : InvokeMemberBinder
        {
            public Binder(string name, int argCount) : base(name, false, new CallInfo(argCount))
            {
            }

            public override DynamicMetaObject FallbackInvokeMember(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject errorSuggestion) =>
                throw new NotSupportedException();

            public override DynamicMetaObject FallbackInvoke(DynamicMetaObject target, DynamicMetaObject[] args, DynamicMetaObject errorSuggestion) =>
                throw new NotSupportedException();
        }
    }
}
