/*
 * Thin struct around a WMI object that reads properties by name without throwing: a missing, null
 * or wrongly typed property yields the type's default. It can also list property names with their
 * CIM types and dump String, Boolean, UInt32 and SInt32 values line by line through a callback.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace DraviRel.Telio.Utilities
{
    public struct WmiObjWrapper
    {
        private readonly ManagementBaseObject _mo;

        public WmiObjWrapper(ManagementBaseObject mo)
        {
            _mo = mo;
        }

        public ManagementBaseObject ManagementObj => _mo;

        /// <summary>
        /// The cast is an unboxing, so the stored type must match T exactly; a UInt16 property read
        /// as uint fails the cast and returns 0.
        /// </summary>
        public readonly T Key<T>(string key)
        {
            try
            {
                var val = _mo[key];
                return val == null ? default : (T)val;
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// A null property value comes back as null, not as an empty string; the empty string comes
        /// only from the catch.
        /// </summary>
        public string StringKey(string key)
        {
            try
            {
                return Key<string>(key);
            }
            catch
            {
                // Native WMI object do not always support this parameter
                return "";
            }
        }

        public bool BoolKey(string key) => Key<bool>(key);

        public readonly uint Uint32Key(string key) => Key<uint>(key);
        public int Int32Key(string key) => Key<int>(key);

        public string[] AllKeys
        {
            get
            {
                var result = new List<string>();
                foreach (var prop in _mo.Properties)
                {
                    result.Add($"{prop.Name}: {prop.Type}");
                }
                return result.ToArray();
            }
        }

        public void DumpObject(Action<string> OnNewLine)
        {
            // GetType().Name is the wrapper's own type name, so the header always reads "Object:
            // WmiObjWrapper".
            OnNewLine("Object: " + GetType().Name);
            OnNewLine("-----");
            // Properties of any other CIM type are skipped without output.
            foreach (var netProperty in _mo.Properties)
            {
                switch (netProperty.Type)
                {
                    case CimType.String:
                        OnNewLine(netProperty.Name + ": " + StringKey(netProperty.Name));
                        break;
                    case CimType.Boolean:
                        OnNewLine($"{netProperty.Name}: {BoolKey(netProperty.Name)}");
                        break;
                    case CimType.UInt32:
                        OnNewLine($"{netProperty.Name}: {Uint32Key(netProperty.Name)}");
                        break;
                    case CimType.SInt32:
                        OnNewLine($"{netProperty.Name}: {Int32Key(netProperty.Name)}");
                        break;
                }
            }
            OnNewLine("====");
        }
    }
}
