namespace FendaTo.Worker
{
	/// <summary>
	/// Result codes from the worker native library.
	/// One key thing is that if a new enum is added to the interfacing C dll, this library can still interpret it,
	/// it will just be defined as <see langword="unknown" />.  If a new interfacing dll is loaded and an interface 
	/// method has been added they will need to first update and build this interface wrapper.
	/// </summary>
	public enum WorkerResult
	{
		/// <summary>
		/// Worker request was successful
		/// </summary>
		Success                         = 0,

		/// <summary>
		/// For data access
		/// </summary>
		UnableToObtainLock              = 1,

		/// <summary>
		/// Internal programming/lib error
		/// When the underlying worker class hasn't been initialised before trying to fetch events/summaries
		/// </summary>
		NotInitialized                  = 2,

		/// <summary>
		/// Low level SQLite database error.  Connection validity check failed
		/// </summary>
		SQLiteConnectionError           = 5,

		/// <summary>
		/// Worker already started
		/// </summary>
		WorkerAlreadyStarted            = 9,
		
		/// <summary>
		/// Worker not started
		/// </summary>
		WorkerNotStarted                = 10,

		/// <summary>
		/// An unexpected exception was thrown in the underlying C++ library
		/// </summary>
		WrapperCaughtException          = 0x7FFFFFFE, // 2147483646

		/// <summary>Unknown, failure- error wrapping C++
		/// </summary>
		Unknown                         = 0x7FFFFFFF, // 2147483647
	}

	/// <summary>
	/// Helper class to interpret the underlying c library results
	/// </summary>
	static class WorkerResultHelper
	{
		/// <summary>
		/// Parse the uint response from the underlying dll
		/// </summary>
		/// <param name="libResponse"></param>
		/// <returns></returns>
		public static WorkerResult ParseResult(uint libResponse)
		{
			// Enum.IsDefined needs a value of the enum's underlying int type. Gaps such as 3 or 4
			// are undefined, and a uint above int.MaxValue, e.g. 0xFFFFFFFF, casts to -1, so both
			// map to Unknown.
			if (System.Enum.IsDefined(typeof(WorkerResult), (int)libResponse))
			{
				return (WorkerResult)libResponse;
			}
			// Codes added to the native library later land here instead of becoming unnamed enum
			// values.
			return WorkerResult.Unknown;
		}
	}
}
