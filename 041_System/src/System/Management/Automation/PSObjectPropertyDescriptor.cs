namespace System.Management.Automation
{
    /// <summary>
    /// Describes a property of a PSObject for component data binding.
    /// </summary>
    public partial class PSObjectPropertyDescriptor : System.ComponentModel.PropertyDescriptor
    {
        /// <summary>
        /// Not used.
        /// </summary>
        public override void ResetValue(
            System.Object component)
        {
            // Reaching this method trips the assertion, flagging that no caller is expected to
            // reset a shell object property through the descriptor.
            Diagnostics.Assert(false, "Method not used");
        } // ResetValue

        /// <summary>
        /// Sets the value of the property on the given component.
        /// </summary>
        public override void SetValue(
            System.Object component,
            System.Object value)
        {
        }
    }
}
