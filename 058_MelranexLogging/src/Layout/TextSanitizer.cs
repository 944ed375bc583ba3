/*
 * Masks user account names in log text. Each instance loads the names from WMI once, then replaces
 * every occurrence with four asterisks.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Text;

namespace Melranex.Logging.Layout
{
    public class TextSanitizer
    {
        private List<string> _usernames;

        /// <summary>
        /// Queries the Win32_UserAccount names; if anything in the query throws, the list falls
        /// back to just the current process user's name.
        /// </summary>
        private List<string> GetUsernames()
        {
            var usernames = new List<string>();

            try
            {
                using (var win32User = new ManagementObjectSearcher("root\\cimv2",
                                          "SELECT Name FROM Win32_UserAccount"))
                using (var managementObjectCollection = win32User.Get())

                    foreach (var item in managementObjectCollection)
                    {
                        usernames.Add(item["Name"].ToString());
                    }
                
                return usernames;
            }
            catch
            {
                usernames.Add(Environment.UserName);
                return usernames;
            }
        }

        public void SanitizeText(StringBuilder builder)
        {
            // The list is fetched on first use and kept, so accounts created later are not masked
            // by this instance.
            if (_usernames == null)
                _usernames = GetUsernames();

            // Replacement is case-sensitive; for a name svc, the text C:\Users\svc\app becomes
            // C:\Users\****\app.
            foreach (var username in _usernames)
                builder.Replace(username, "****");
        }
    }
}
