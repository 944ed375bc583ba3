/*
 * Holds the settings used to register the Windows service and checks that its three text fields
 * are filled in before installation.
 */
using System.Collections.Generic;

namespace Liberation.ServiceProcess.Internal.Installation
{
	internal sealed class ServiceInstallOptions
	{
		public ServiceInstallOptions()
		{
			// Both flags default to true, which is the only value the installer factory accepts
			// for each.
			RunAsLocalSystem = true;
			StartAutomatically = true;
        }

		public string ServiceName { get; set; }
		public string DisplayName { get; set; }
		public bool StartAutomatically { get; set; }
		public bool RunAsLocalSystem { get; set; }
		public string Description { get; set; }

	    public bool Validate(out List<string> errors)
	    {
	        errors = new List<string>();
	        // Checks run in the order name, description, display name and stop at the first
	        // missing one, so errors holds at most one message.
	        if (string.IsNullOrEmpty(ServiceName))
	        {
	            errors.Add("Service name is required");
	            return false;
            }
	        if (string.IsNullOrEmpty(Description))
	        {
	            errors.Add("Service description is required");
	            return false;
	        }
	        if (string.IsNullOrEmpty(DisplayName))
	        {
	            errors.Add("Service display name is required");
	            return false;
	        }
	        return true;
	    }
	}
}
