using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Internal;
using BridaLia.Package;

namespace FendaTo.BridaLia
{
	///<summary>
	///This event is meant for internal use only and should not be used or referenced. Event does specialized task, like sending crash reports.
	///</summary>
	public class BridaLiaDeveloperEvents : IBridaLiaDeveloperEvents
	{
		public BridaLiaAnalyticsResult ExceptionHandlingCatchException(
			global::System.Int32 arbitraryIntegerValue,
			global::System.Int32 code,
			global::System.String developerNote,
			global::System.String message,
			global::System.String name)
		{
			// The native status is turned into a BridaLiaAnalyticsResult by
			// AnalyticsResultHelper.ParseResult before it is returned.
			return AnalyticsResultHelper.ParseResult(
				moosebridaliacsharp.bridalia_send_developer_exceptionHandling_catchException(
					arbitraryIntegerValue,
					code,
					developerNote,
					message,
					name));
		}

		public global::FendaTo.BridaLia.Enums.BridaLiaAnalyticsResult Log(
			global::System.Int32 arbitraryIntegerValue,
			global::FendaTo.BridaLia.Enums.LogLevel logLevel,
			global::System.String message)
		{
			// CastHelpers.CastLogLevel maps the managed LogLevel to the type the native call
			// takes, so the enum is not passed as it is.
			return AnalyticsResultHelper.ParseResult(
				moosebridaliacsharp.bridalia_send_developer_logging_log(
					arbitraryIntegerValue,
					CastHelpers.CastLogLevel(logLevel),
					message));
		}

		/// <summary>
		/// Context path of the developer events, as in the bridalia_send_developer_* calls.
		/// </summary>
		private const string ContextKey = "developer";

		public BridaLiaAnalyticsResult SetEventContextString(
			global::System.String key,
			global::System.String value)
		{
			return AnalyticsResultHelper.ParseResult(
				moosebridaliacsharp.bridalia_set_context_developer_string(
					key,
					value));
		}

		public global::System.String GetContextKey() => ContextKey;

	}
}
