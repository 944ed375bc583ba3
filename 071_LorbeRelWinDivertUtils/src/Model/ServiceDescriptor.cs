/*
 * Snapshot of a service's name, start type and status, all held as strings.
 */
namespace LorbeRel.WinDivert.Utils.Model
{
	public class ServiceDescriptor
	{
		/// <summary>
		/// Stays true unless the three-argument constructor is used; ServiceInteractor returns such
		/// an empty descriptor when no device matches.
		/// </summary>
		public bool IsEmpty { get; private set; } = true;

		public ServiceDescriptor()
		{
		}

		public ServiceDescriptor(string serviceName, string startType, string status)
		{
			IsEmpty = false;
			ServiceName = serviceName;
			StartType = startType;
			Status = status;
		}


		public string ServiceName { get; set; }
		public string StartType { get; set; }
		public string Status { get; set; }
	}
}
