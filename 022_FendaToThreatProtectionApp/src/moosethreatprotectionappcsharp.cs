/*
 * Binds managed static methods to exports of the moosethreatprotectionapp native library through
 * DllImport; each method's name is the export it calls, and all use the C calling convention.
 * Strings are marshalled as UTF-8, and the enum parameters as their int values. Three calls report
 * a file validation outcome. One sends a developer log message with an integer value and a level.
 * The rest set or clear single fields of a user context, one set and one unset per field. Every
 * call returns the library's uint code, which AnalyticsResultHelper.ParseResult can map to
 * ThreatProtectionAppAnalyticsResult.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Static entry points for the native analytics library of the Threat Protection app. Each call
/// goes straight to the library and returns its status code unchanged; callers check the code.
/// Strings cross as UTF-8.
/// </summary>
public class moosethreatprotectionappcsharp {
  /// <summary>
  /// Given without extension or path, so the runtime's usual native-library probing finds the
  /// platform's file; the library loads on the first call, and if it is missing that call throws
  /// DllNotFoundException.
  /// </summary>
  private const string LibraryName = "moosethreatprotectionapp";

  /// <summary>
  /// With no EntryPoint set, the export must carry exactly this method name, or the first call
  /// throws EntryPointNotFoundException; duration crosses as a 32-bit int and size as a 64-bit
  /// long.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_send_serviceQuality_fileValidation_block(int duration, ThreatprotectionappEventStatus eventStatus, ThreatprotectionappEventTrigger eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string hash, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, long size, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, ThreatprotectionappOptBool isClean, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareName);

  /// <summary>
  /// Same parameters as the block call; only the export differs.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_send_serviceQuality_fileValidation_pass(int duration, ThreatprotectionappEventStatus eventStatus, ThreatprotectionappEventTrigger eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string hash, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, long size, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, ThreatprotectionappOptBool isClean, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareName);

  /// <summary>
  /// Same parameters again; passing None for isClean leaves cleanliness unset.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_send_serviceQuality_fileValidation_markAsUnknown(int duration, ThreatprotectionappEventStatus eventStatus, ThreatprotectionappEventTrigger eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string hash, [MarshalAs(UnmanagedType.LPUTF8Str)] string name, long size, [MarshalAs(UnmanagedType.LPUTF8Str)] string type, ThreatprotectionappOptBool isClean, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string malwareName);

  /// <summary>
  /// The UTF-8 copy of value exists only for the duration of the call, so the library must copy it
  /// to keep it; a null string passes a null pointer.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_fp([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  /// <summary>
  /// Unset takes no arguments; every user-context field has its own set and unset pair.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_fp();

  /// <summary>
  /// Orders cross as one string; any structure inside it is up to the caller.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_orders([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  /// <summary>
  /// Clears the orders field; like every unset, it returns a status code that can be checked the
  /// same way as a set's.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_orders();

  /// <summary>
  /// Each subscription (vpn, threatprotection, evrilix, ralrera) has the same three fields, endsAt,
  /// startsAt and status, all passed as strings, so the caller must format any dates before the
  /// call.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_vpn_endsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_vpn_endsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_vpn_startsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_vpn_startsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_vpn_status([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_vpn_status();

  /// <summary>
  /// The threatprotection subscription fields, in the same endsAt, startsAt, status order.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_threatprotection_endsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_threatprotection_endsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_threatprotection_startsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_threatprotection_startsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_threatprotection_status([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_threatprotection_status();

  /// <summary>
  /// The evrilix subscription fields, following the same pattern.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_evrilix_endsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_evrilix_endsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_evrilix_startsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_evrilix_startsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_evrilix_status([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_evrilix_status();

  /// <summary>
  /// The ralrera subscription fields, following the same pattern.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_ralrera_endsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_ralrera_endsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_ralrera_startsAt([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_ralrera_startsAt();

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_set_userContext_subscription_ralrera_status([MarshalAs(UnmanagedType.LPUTF8Str)] string value);

  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_unset_userContext_subscription_ralrera_status();

  /// <summary>
  /// The integer value, level and message cross as an int, an int-backed enum and a UTF-8 string;
  /// the level's number is its position in ThreatprotectionappLogLevel, so Info is 0 and Critical
  /// is 3.
  /// </summary>
  [DllImport(LibraryName, CallingConvention = CallingConvention.Cdecl)]
  public static extern uint threatprotectionapp_send_developer_logging_log(int arbitraryIntegerValue, ThreatprotectionappLogLevel logLevel, [MarshalAs(UnmanagedType.LPUTF8Str)] string message);
}
