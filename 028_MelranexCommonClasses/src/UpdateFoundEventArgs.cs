/*
 * Carries a found update to handlers, who may set InstallUpdate to ask for installation; it starts
 * false.
 */
namespace Melranex.Common.Classes
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets a handler in another AppDomain change this same
	/// instance.
	/// </summary>
	public class UpdateFoundEventArgs : System.MarshalByRefObject
	{
		public UpdateInfo UpdateInfo { get; private set; }
		public bool       InstallUpdate { get; set; }

		public UpdateFoundEventArgs(UpdateInfo updateInfo)
		{
			this.UpdateInfo = updateInfo;
			this.InstallUpdate = false;
		}
	}
}
