/*
 * Queries WMI for every Win32_UserProfile and returns each profile's SID as a string array.
 */
namespace LorbeRel.Infrastructure.WindowsRegistry
{
    using System;
    using System.Collections.Generic;
    using System.Management;

    public class WindowsUserRepository : IWindowsUserRepository
    {
        public String[] GetAllWindowsUsersSIDs()
        {
            var SIDs = new List<String>();
            var profileList = new ManagementObjectSearcher(
                                 new SelectQuery("Win32_UserProfile")).Get();

            foreach (var profileSID in profileList)
            {
                // Results that are not ManagementObject instances are skipped rather than failing
                // the whole call.
                var profileSIDMgmtObj = profileSID as ManagementObject;

                if (profileSIDMgmtObj != null)
                {
                    SIDs.Add(profileSIDMgmtObj["SID"].ToString());
                }
            }

            return SIDs.ToArray();
        }
    }
}
