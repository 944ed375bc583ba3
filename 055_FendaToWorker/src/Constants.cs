namespace FendaTo.Worker
{
	/// <summary>
	/// Const values are compiled into every call site that reads them.
	/// </summary>
	class Constants
	{
		/// <summary>
		/// Bump this when building a new version of fendaTo
		/// </summary>
		public const string FendaToVersion = "0.18.1";
	}
}
