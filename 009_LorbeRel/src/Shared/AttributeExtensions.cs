using System;
using System.Linq;

namespace LorbeRel.Shared
{
    public static class AttributeExtensions
    {
        /// <summary>
        /// The attributes of type T on the object's runtime type (inherited ones included).
        /// </summary>
        public static T[] GetCustomAttributesOfType<T>(this object source) where T : Attribute
        {
            return source.GetType().GetCustomAttributes(typeof(T), true).OfType<T>().ToArray();
        }
    }
}
