/*
 * Describes one named property of a wrapped object to component-model callers. The owner type,
 * value type and read-only flag are fixed when the descriptor is built. Reading the value goes
 * through the object's PowerShell property table by name.
 */
namespace System.Management.Automation
{
    /// <summary>
    /// The descriptor's name, owner type and value type, fixed at construction.
    /// </summary>
    public partial class PSObjectPropertyDescriptor
    {
        private readonly Type _componentType;
        private readonly Type _propertyType;
        private readonly bool _isReadOnly;

        internal PSObjectPropertyDescriptor(string propertyName, Type componentType, Type propertyType, bool isReadOnly)
            : base(propertyName, Array.Empty<Attribute>())
        {
            _componentType = componentType;
            _propertyType = propertyType;
            _isReadOnly = isReadOnly;
        }

        public override Type ComponentType => _componentType;

        public override Type PropertyType => _propertyType;

        public override bool IsReadOnly => _isReadOnly;

        public override bool CanResetValue(object component) => false;

        public override bool ShouldSerializeValue(object component) => true;

        /// <summary>
        /// Wraps the component and looks up Name; a missing property gives null instead of
        /// throwing.
        /// </summary>
        public override object GetValue(object component) => PSObject.AsPSObject(component).Properties[Name]?.Value;
    }

    internal static class Diagnostics
    {
        internal static void Assert(bool condition, string message) => System.Diagnostics.Debug.Assert(condition, message);
    }
}
