using FendaTo.BridaLia.Enums;

namespace FendaTo.BridaLia.Interfaces
{
	/// <summary>
	///  Event sent for any uncaught C++ exception to analytics.
	///
	///  It is recommended to implement relevant try catch handling.
	///</summary>
	public interface IBridaLiaDeveloperEvents
	{
		/// <summary>
		/// Event sent for any uncaught C++ exception to analytics. It is recommended to implement relevant try catch handling.
		///</summary>
		/// <param name="arbitraryIntegerValue">
		/// caught exception code
		/// 
		/// Required length: -
		/// 
		/// Minimum value: 1
		///</param>
		/// <param name="code">
		/// exception erroneousValue value
		/// 
		/// Required length: -
		/// 
		/// Minimum value: 1
		///</param>
		/// <param name="developerNote">
		/// This parameter is a free text. Format: for new exception use "[ExceptionName] - Exception thrown, card " + cardNumber; for catch use "Exception catch, card " + cardNumber.
		///
		/// Required length: -
		///</param>
		/// <param name="message">
		/// caught exception erroneousValue value
		/// 
		/// Required length: -
		/// 
		///Value: 1
		///</param>
		/// <param name="name">
		/// caught exception name value
		/// 
		/// Required length: -
		/// 
		///Minimum value: 1
		///</param>
		BridaLiaAnalyticsResult ExceptionHandlingCatchException(global::System.Int32 arbitraryIntegerValue, global::System.Int32 code, global::System.String developerNote, global::System.String message, global::System.String name);

		/// <param name="arbitraryIntegerValue">
		/// Event value
		/// 
		/// Required length: -
		/// 
		/// Minimum value: 0
		///</param>
		/// <param name="logLevel">
		/// Log level
		/// 
		/// Required length: -
		/// 
		/// Values: "critical", "debug", "error", "info", "trace", "warning"
		///</param>
		/// <param name="message">
		/// Message
		/// 
		/// Required length: -
		/// 
		/// Minimum value: 1
		///</param>
		BridaLiaAnalyticsResult Log(global::System.Int32 arbitraryIntegerValue, FendaTo.BridaLia.Enums.LogLevel logLevel, global::System.String message);

		/// <summary>
		/// Sets a string field of the developer events' own context, found under GetContextKey().
		///</summary>
		BridaLiaAnalyticsResult SetEventContextString(global::System.String key, global::System.String value);

		/// <summary>
		/// Path of the developer events' own context.
		///</summary>
		global::System.String GetContextKey();

	}
}
