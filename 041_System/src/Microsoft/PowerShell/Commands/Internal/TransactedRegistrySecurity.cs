namespace Microsoft.PowerShell.Commands.Internal
{
    #region - Using directives -

    using System.Security.Permissions;
    using System.Security.Principal;
    using System.Security.AccessControl;
    using System.Diagnostics.CodeAnalysis;

    #endregion

    /// <summary>
    /// Provides a secured, transacted NativeObjectSecurity for use by the GetAccessControl/SetAccessControl methods on the TransactedRegistryKey class.
    /// </summary>
    public sealed partial class TransactedRegistrySecurity : System.Security.AccessControl.NativeObjectSecurity
    {
        #region - Public methods -

        /// <summary>
        /// Access rule of type TransactedRegistryAccessRule.
        /// </summary>
        /// <param name="rule">
        /// TransactedRegistryAccessRule value.
        /// </param>
        public void AddAccessRule(TransactedRegistryAccessRule rule)
        {}

        /// <summary>
        /// Sets access rule of type TransactedRegistryAccessRule
        /// </summary>
        /// <param name="rule">
        /// TransactedRegistryAccessRule value.
        /// </param>
        public void SetAccessRule(TransactedRegistryAccessRule rule)
        {}

        /// <summary>
        /// Resets access rule of type TransactedRegistryAccessRule
        /// </summary>
        /// <param name="rule">
        /// AccessRule value.
        /// </param>
        public void ResetAccessRule(TransactedRegistryAccessRule rule)
        {}

        /// <summary>
        /// Removes all the Access rule of type TransactedRegistryAccessRule.
        /// </summary>
        /// <param name="rule">
        /// AccessRule value.
        /// </param>
        public void RemoveAccessRuleAll(TransactedRegistryAccessRule rule)
        {}

        /// <summary>
        /// Removes specific Access rule of type TransactedRegistryAccessRule.
        /// </summary>
        /// <param name="rule">
        /// AccessRule value.
        /// </param>
        public void RemoveAccessRuleSpecific(TransactedRegistryAccessRule rule)
        {}

        /// <summary>
        /// Adds audit rule of type TransactedRegistryAuditRule.
        /// </summary>
        /// <param name="rule">
        /// TransactedRegistryAuditRule value.
        /// </param>
        public void AddAuditRule(TransactedRegistryAuditRule rule)
        {}

        /// <summary>
        /// Sets audit rule of type TransactedRegistryAuditRule.
        /// </summary>
        /// <param name="rule">
        /// TransactedRegistryAuditRule value.
        /// </param>
        public void SetAuditRule(TransactedRegistryAuditRule rule)
        {}

        /// <summary>
        /// Removes all audit rule of type TransactedRegistryAuditRule.
        /// </summary>
        /// <param name="rule">
        /// AccessRule value.
        /// </param>
        public void RemoveAuditRuleAll(TransactedRegistryAuditRule rule)
        {}

        /// <summary>
        /// Removes selected audit rule of type TransactedRegistryAuditRule.
        /// </summary>
        /// <param name="rule">
        /// AccessRule value.
        /// </param>
        public void RemoveAuditRuleSpecific(TransactedRegistryAuditRule rule)
        { }
        #endregion
    }
}
