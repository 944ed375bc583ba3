/*
 * Creates a T through its own assembly, passing args to a matching non-public instance
 * constructor, so types without public constructors can be built.
 */
namespace Melranex.Communication.Ipc.Utilities
{
    using System.Reflection;

    internal static class ObjectFactory
    {
        public static T CreateInstance<T>( params object[] args )
        {
            var type = typeof(T);
            return (T)type.Assembly.CreateInstance( type.FullName, false, BindingFlags.Instance | BindingFlags.NonPublic, null, args, null, null );
        }
    }
}
