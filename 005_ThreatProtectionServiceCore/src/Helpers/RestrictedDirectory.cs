/*
 * Sets Windows access control lists on directories. CreateAdminsAndSystemOnly replaces or creates
 * a directory ACL that gives full control only to Administrators and LocalSystem.
 * GrantUsersReadExecute can be called afterwards to add read and execute for the Users group on
 * top of the existing ACL.
 */
using System.Security.AccessControl;
using System.Security.Principal;

namespace ThreatProtectionService.Core.Helpers;

public static class RestrictedDirectory
{
    public static void CreateAdminsAndSystemOnly(string path)
    {
        var security = BuildAdminsAndSystemOnlySecurity();
        var directory = new DirectoryInfo(path);

        // An existing directory has its whole ACL overwritten, so earlier explicit rules are lost.
        // A missing one is created with the ACL already applied.
        if (directory.Exists)
            directory.SetAccessControl(security);
        else
            directory.Create(security);
    }

    public static void GrantUsersReadExecute(string path)
    {
        var directory = new DirectoryInfo(path);
        // Starts from the current ACL, so rules already on the directory are kept and this rule is
        // added to them.
        var security = directory.GetAccessControl();

        security.AddAccessRule(new FileSystemAccessRule(
            new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null),
            FileSystemRights.ReadAndExecute,
            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags.None,
            AccessControlType.Allow));

        directory.SetAccessControl(security);
    }

    private static DirectorySecurity BuildAdminsAndSystemOnlySecurity()
    {
        var security = new DirectorySecurity();
        // Blocks inheritance from the parent and discards inherited rules instead of copying them,
        // so only the rules added below apply.
        security.SetAccessRuleProtection(true, false);

        WellKnownSidType[] sids = { WellKnownSidType.BuiltinAdministratorsSid, WellKnownSidType.LocalSystemSid };

        foreach (var sid in sids)
        {
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(sid, null),
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
        }

        return security;
    }
}
