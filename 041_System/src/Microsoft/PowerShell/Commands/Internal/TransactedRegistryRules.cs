/*
 * Supplies the registry-key version of the generic access-control types. The security class names
 * RegistryRights as its rights enum and the two sealed rule classes as its rule types. Its two
 * factories are how the base machinery turns an identity, a mask and flags into typed rules. The
 * rule constructors are internal, so code outside this assembly can get rules only through these
 * factories.
 */
namespace Microsoft.PowerShell.Commands.Internal
{
    using System;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using Microsoft.Win32;

    /// <summary>
    /// Registry-key security whose rules are the transacted registry rule types below.
    /// </summary>
    public sealed partial class TransactedRegistrySecurity
    {
        /// <summary>
        /// The resource type passed to the base is always ResourceType.RegistryKey; a caller cannot
        /// choose another.
        /// </summary>
        public TransactedRegistrySecurity()
            : base(true, ResourceType.RegistryKey)
        {
        }

        public override Type AccessRightType => typeof(RegistryRights);

        public override Type AccessRuleType => typeof(TransactedRegistryAccessRule);

        public override Type AuditRuleType => typeof(TransactedRegistryAuditRule);

        /// <summary>
        /// The access mask is passed on unchanged, so bits outside RegistryRights are kept as given
        /// rather than rejected here.
        /// </summary>
        public override AccessRule AccessRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type) =>
            new TransactedRegistryAccessRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, type);

        public override AuditRule AuditRuleFactory(IdentityReference identityReference, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags) =>
            new TransactedRegistryAuditRule(identityReference, accessMask, isInherited, inheritanceFlags, propagationFlags, flags);
    }

    public sealed class TransactedRegistryAccessRule : AccessRule
    {
        internal TransactedRegistryAccessRule(IdentityReference identity, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AccessControlType type)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, type)
        {
        }
    }

    public sealed class TransactedRegistryAuditRule : AuditRule
    {
        internal TransactedRegistryAuditRule(IdentityReference identity, int accessMask, bool isInherited,
            InheritanceFlags inheritanceFlags, PropagationFlags propagationFlags, AuditFlags flags)
            : base(identity, accessMask, isInherited, inheritanceFlags, propagationFlags, flags)
        {
        }
    }
}
