/*
 * Declares static entry points into one native library, each bound to its exact export name with
 * the Cdecl convention, so every managed name and signature must match its export one for one.
 * Each field under application config comes with four exports: a set and an unset for a _meta
 * part, which always takes text, and a set and an unset for a _value part, whose type varies
 * between int, bool and text. Device and user fields have a single set and unset pair each. The
 * send exports pass the fields of one event by position. Almost every export returns a uint status
 * for the caller to check.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native telemetry library's exports that moosebridaliacsharp forwards to. Strings go to the
/// library as UTF-8; bools as one byte.
/// </summary>
class moosebridaliacsharpPINVOKE {
  /// <summary>
  /// Every import names this one library, so renaming the native file means changing only this
  /// constant. When probing, the runtime adds platform prefixes and extensions such as .dll or lib
  /// and .so.
  /// </summary>
  private const string LibraryName = "moosebridalia";

  /// <summary>
  /// Starts the library with an event path, an app name and version, an expected version string and
  /// a prod flag. The two delegates are marshalled as native function pointers. Such a pointer does
  /// not keep its delegate alive, so the caller must hold references to both delegates for as long
  /// as the library may call them.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "moose_bridalia_init", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint moose_bridalia_init([MarshalAs(UnmanagedType.LPUTF8Str)] string event_path, [MarshalAs(UnmanagedType.LPUTF8Str)] string app_name, [MarshalAs(UnmanagedType.LPUTF8Str)] string app_version, [MarshalAs(UnmanagedType.LPUTF8Str)] string exp_moose_ver, [MarshalAs(UnmanagedType.U1)] bool prod, moosebridaliacsharp.InitDelegate init_callback, moosebridaliacsharp.ErrorDelegate error_callback);

  /// <summary>
  /// Takes no arguments and returns a uint status like init; that status is the only feedback this
  /// call gives.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "moose_bridalia_deinit", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint moose_bridalia_deinit();

  /// <summary>
  /// Private raw import that returns the native pointer. Callers go through the wrapper below,
  /// which turns the pointer into a managed string.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_fetch_context", CallingConvention = CallingConvention.Cdecl)]
  private static extern IntPtr bridalia_fetch_context_native();

  /// <summary>
  /// The library keeps ownership of the returned text; it is copied, not freed.
  /// </summary>
  public static string bridalia_fetch_context() {
    // PtrToStringUTF8 reads bytes up to the first NUL and returns null for a zero pointer, so a
    // null result means the library handed back no text.
    return Marshal.PtrToStringUTF8(bridalia_fetch_context_native());
  }

  /// <summary>
  /// Takes no arguments; the uint it returns is the only sign of how the flush went.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_flush_changes", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_flush_changes();

  /// <summary>
  /// The only export here declared void, so no return code can show whether enabling failed.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_enable", CallingConvention = CallingConvention.Cdecl)]
  public static extern void bridalia_enable();

  /// <summary>
  /// Unlike enable, disable returns a uint status that the caller can check.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_disable", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_disable();

  /// <summary>
  /// The _meta setter of activeNetworkInterface takes a string, while the matching _value setter
  /// takes an int, so the two parts of one field carry different types.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_activeNetworkInterface_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_activeNetworkInterface_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Each unset export takes no arguments and clears only the part named in its entry point: here
  /// the _meta part of activeNetworkInterface, leaving its _value alone.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_activeNetworkInterface_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_activeNetworkInterface_meta();

  /// <summary>
  /// activeNetworkInterface's _value is a 32-bit signed int, so only values from -2147483648 to
  /// 2147483647 can reach the library; anything wider must be narrowed before the call.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_activeNetworkInterface_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_activeNetworkInterface_value(int val);

  /// <summary>
  /// Clears activeNetworkInterface's _value; the _meta part keeps whatever was last set through its
  /// own export.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_activeNetworkInterface_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_activeNetworkInterface_value();

  /// <summary>
  /// activeScreen's _meta part takes a string like every other _meta setter. A null string is
  /// marshalled as a null pointer.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_activeScreen_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_activeScreen_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Unsets activeScreen's _meta part without touching its _value or its history settings.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_activeScreen_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_activeScreen_meta();

  /// <summary>
  /// activeScreen is the one field here whose _value has history exports. Its _value is text, so a
  /// screen goes across as a string rather than a number.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_activeScreen_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_activeScreen_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Unsetting activeScreen's _value is a separate export from clearing its history below; calling
  /// one does not call the other on the managed side.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_activeScreen_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_activeScreen_value();

  /// <summary>
  /// Takes no arguments and touches only the history tied to activeScreen's _value; the uint result
  /// reports how the call went.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_history_clear_context_application_config_currentState_activeScreen_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_history_clear_context_application_config_currentState_activeScreen_value();

  /// <summary>
  /// Capacity is an unsigned 32-bit number from 0 to 4294967295, so a negative managed int cannot
  /// be passed without an explicit cast.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_history_set_capacity_context_application_config_currentState_activeScreen_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_history_set_capacity_context_application_config_currentState_activeScreen_value(uint capacity);

  /// <summary>
  /// squash_len is a 64-bit signed long in managed code, so the native parameter must be 64 bits
  /// wide as well, or the value would be misread.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_history_set_squash_len_context_application_config_currentState_activeScreen_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_history_set_squash_len_context_application_config_currentState_activeScreen_value(long squash_len);

  /// <summary>
  /// ipv6Enabled under currentState takes text for its _meta part and a bool for its _value part,
  /// so the two cannot share one managed argument.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_ipv6Enabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_ipv6Enabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Clears only the _meta part of currentState ipv6Enabled.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_ipv6Enabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_ipv6Enabled_meta();

  /// <summary>
  /// Without the U1 attribute, P/Invoke would marshal a bool as a 4-byte Win32 BOOL; with it, true
  /// arrives as the single byte 1 and false as 0.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_ipv6Enabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_ipv6Enabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_ipv6Enabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_ipv6Enabled_value();

  /// <summary>
  /// isLoggedIn follows the same layout: text for _meta, a one-byte bool for _value, and an
  /// argument-free unset for each part.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isLoggedIn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isLoggedIn_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isLoggedIn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isLoggedIn_meta();

  /// <summary>
  /// isLoggedIn's _value can only be true or false; clearing it goes through the unset export below
  /// rather than through any special bool value.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isLoggedIn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isLoggedIn_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isLoggedIn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isLoggedIn_value();

  /// <summary>
  /// isOnVpn's _meta text setter. As with every export here, the native side must use Cdecl as
  /// well, or the stack is left unbalanced on 32-bit x86.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isOnVpn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isOnVpn_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isOnVpn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isOnVpn_meta();

  /// <summary>
  /// isOnVpn's _value is a one-byte bool, the same marshalling as isLoggedIn and ipv6Enabled above.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isOnVpn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isOnVpn_value([MarshalAs(UnmanagedType.U1)] bool val);

  /// <summary>
  /// Clears isOnVpn's _value only; the _meta part is unset through the separate export above.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isOnVpn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isOnVpn_value();

  /// <summary>
  /// isp's _meta setter takes a string, and a null string arrives as a null pointer rather than as
  /// a call to the unset export.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isp_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isp_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isp_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isp_meta();

  /// <summary>
  /// isp's _value is text as well, so both setters of this field take strings; they differ only in
  /// entry point name.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_isp_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_isp_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_isp_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_isp_value();

  /// <summary>
  /// ispAsn's _meta setter takes a string, the same as for every other field.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_ispAsn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_ispAsn_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_ispAsn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_ispAsn_meta();

  /// <summary>
  /// ispAsn's _value is text rather than a number, so any digits it holds travel as characters.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_ispAsn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_ispAsn_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_ispAsn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_ispAsn_value();

  /// <summary>
  /// lastCacheDate's _meta part is text, while its _value part below is a number.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_lastCacheDate_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_lastCacheDate_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_lastCacheDate_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_lastCacheDate_meta();

  /// <summary>
  /// lastCacheDate's _value is a 32-bit signed int and not a date string, so the signature limits
  /// it to -2147483648 through 2147483647.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_lastCacheDate_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_lastCacheDate_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_lastCacheDate_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_lastCacheDate_value();

  /// <summary>
  /// currentState has its own meshnetEnabled; the userPreferences group further down has another
  /// one with different entry points, so the two are set independently.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_meshnetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_meshnetEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_meshnetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_meshnetEnabled_meta();

  /// <summary>
  /// currentState meshnetEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_meshnetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_meshnetEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_meshnetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_meshnetEnabled_value();

  /// <summary>
  /// mobileNetworkType's _meta setter takes text even though its _value is numeric.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_mobileNetworkType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_mobileNetworkType_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_mobileNetworkType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_mobileNetworkType_meta();

  /// <summary>
  /// mobileNetworkType's _value is a 32-bit int; an enum value would need a cast to int before it
  /// fits this parameter.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_mobileNetworkType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_mobileNetworkType_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_mobileNetworkType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_mobileNetworkType_value();

  /// <summary>
  /// currentState protocol's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_protocol_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_protocol_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_protocol_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_protocol_meta();

  /// <summary>
  /// currentState protocol's _value is an int, the same type as userPreferences protocol's _value,
  /// but the two are set through different exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_protocol_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_protocol_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_protocol_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_protocol_value();

  /// <summary>
  /// securityScore's _meta setter takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_securityScore_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_securityScore_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_securityScore_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_securityScore_meta();

  /// <summary>
  /// securityScore's _value is a 32-bit signed int, so a score must be a whole number; a fractional
  /// value has to be rounded or truncated before the call.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_securityScore_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_securityScore_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_securityScore_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_securityScore_value();

  /// <summary>
  /// currentState serverCity's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverCity_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverCity_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverCity_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverCity_meta();

  /// <summary>
  /// currentState serverCity's _value is text too, so both exports of this field take strings;
  /// userPreferences has a separate serverCity.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverCity_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverCity_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverCity_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverCity_value();

  /// <summary>
  /// currentState serverCountry's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverCountry_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverCountry_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverCountry_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverCountry_meta();

  /// <summary>
  /// serverCountry's _value under currentState is a string as well.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverCountry_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverCountry_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverCountry_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverCountry_value();

  /// <summary>
  /// serverDomain's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverDomain_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverDomain_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverDomain_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverDomain_meta();

  /// <summary>
  /// serverDomain's _value is text; there is no serverDomain under userPreferences, so this pair is
  /// the only way to set it.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverDomain_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverDomain_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverDomain_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverDomain_value();

  /// <summary>
  /// currentState serverGroup's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverGroup_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverGroup_meta();

  /// <summary>
  /// currentState serverGroup's _value is text, whereas userPreferences serverGroup's _value is an
  /// int, so the two serverGroup fields take different types.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverGroup_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverGroup_value();

  /// <summary>
  /// serverIp's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverIp_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverIp_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverIp_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverIp_meta();

  /// <summary>
  /// serverIp's _value is text, so an address is passed in its string form rather than as raw
  /// bytes.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_serverIp_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_serverIp_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_serverIp_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_serverIp_value();

  /// <summary>
  /// systemColorTheme's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_systemColorTheme_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_systemColorTheme_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_systemColorTheme_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_systemColorTheme_meta();

  /// <summary>
  /// systemColorTheme's _value is an int; userPreferences has the separately named appColorTheme,
  /// also an int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_systemColorTheme_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_systemColorTheme_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_systemColorTheme_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_systemColorTheme_value();

  /// <summary>
  /// currentState technology's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_technology_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_technology_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_technology_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_technology_meta();

  /// <summary>
  /// currentState technology's _value is a 32-bit int, mirrored by a separate userPreferences
  /// technology export further down.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_technology_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_technology_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_technology_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_technology_value();

  /// <summary>
  /// testGroup's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_testGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_testGroup_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_testGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_testGroup_meta();

  /// <summary>
  /// testGroup's _value is text rather than a number, so a group identifier goes across as a
  /// string.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_testGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_testGroup_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_testGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_testGroup_value();

  /// <summary>
  /// currentState threatProtectionLiteEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_meta();

  /// <summary>
  /// This _value is a one-byte bool. The servers_* send exports take a threatProtectionLiteEnabled
  /// of their own, typed as an int instead.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_value();

  /// <summary>
  /// tokenRenewDate's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_tokenRenewDate_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_tokenRenewDate_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_tokenRenewDate_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_tokenRenewDate_meta();

  /// <summary>
  /// tokenRenewDate's _value is a 32-bit int like lastCacheDate's, so a date has to be reduced to a
  /// number in that range before the call.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_currentState_tokenRenewDate_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_currentState_tokenRenewDate_value(int val);

  /// <summary>
  /// Clears tokenRenewDate's _value, the last currentState export before the userPreferences group.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_currentState_tokenRenewDate_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_currentState_tokenRenewDate_value();

  /// <summary>
  /// The userPreferences fields start here, with the same four-export layout as currentState;
  /// appColorTheme's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_appColorTheme_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_appColorTheme_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_appColorTheme_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_appColorTheme_meta();

  /// <summary>
  /// appColorTheme's _value is a 32-bit int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_appColorTheme_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_appColorTheme_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_appColorTheme_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_appColorTheme_value();

  /// <summary>
  /// autoConnectEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_autoConnectEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_autoConnectEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_meta();

  /// <summary>
  /// autoConnectEnabled's _value is a one-byte bool, while autoConnectType below is an int, so the
  /// on/off flag and the type are two separate calls.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_autoConnectEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_autoConnectEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_value();

  /// <summary>
  /// autoConnectType's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_autoConnectType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_autoConnectType_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_autoConnectType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_autoConnectType_meta();

  /// <summary>
  /// autoConnectType's _value is an int. The send_internal_helper_setOptionalContext export at the
  /// end also takes an int named vpnAutoConnectType.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_autoConnectType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_autoConnectType_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_autoConnectType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_autoConnectType_value();

  /// <summary>
  /// backgroundProcessesEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_meta();

  /// <summary>
  /// backgroundProcessesEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_value();

  /// <summary>
  /// connectionAfterQuittingType's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_meta();

  /// <summary>
  /// connectionAfterQuittingType's _value is a 32-bit int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_value();

  /// <summary>
  /// connectionPreference's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_connectionPreference_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_connectionPreference_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_connectionPreference_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_connectionPreference_meta();

  /// <summary>
  /// connectionPreference's _value is an int. An enum has to be cast to fit it: for example
  /// (int)BridaliaConnectionPreference.Manual is 1.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_connectionPreference_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_connectionPreference_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_connectionPreference_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_connectionPreference_value();

  /// <summary>
  /// customDnsEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_customDnsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_customDnsEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_customDnsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_customDnsEnabled_meta();

  /// <summary>
  /// customDnsEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_customDnsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_customDnsEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_customDnsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_customDnsEnabled_value();

  /// <summary>
  /// darkWebMonitorEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_meta();

  /// <summary>
  /// darkWebMonitorEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_value();

  /// <summary>
  /// firewallEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_firewallEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_firewallEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_firewallEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_firewallEnabled_meta();

  /// <summary>
  /// firewallEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_firewallEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_firewallEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_firewallEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_firewallEnabled_value();

  /// <summary>
  /// inAppNotificationsEnabled's _meta part is text; pushNotificationsEnabled further down is a
  /// separate field with its own exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_meta();

  /// <summary>
  /// inAppNotificationsEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_value();

  /// <summary>
  /// A second ipv6Enabled, this one under userPreferences. Its exports are distinct from the
  /// currentState ones above, so setting one never sets the other.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_ipv6Enabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_ipv6Enabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_ipv6Enabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_ipv6Enabled_meta();

  /// <summary>
  /// userPreferences ipv6Enabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_ipv6Enabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_ipv6Enabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_ipv6Enabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_ipv6Enabled_value();

  /// <summary>
  /// killSwitchEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_killSwitchEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_killSwitchEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_meta();

  /// <summary>
  /// killSwitchEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_killSwitchEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_killSwitchEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_value();

  /// <summary>
  /// localNetworkDiscoveryAllowed's _meta part is text; unlike its neighbours, the name ends in
  /// Allowed rather than Enabled, and the entry point must be spelled that way.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta();

  /// <summary>
  /// localNetworkDiscoveryAllowed's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value();

  /// <summary>
  /// userPreferences meshnetEnabled's _meta part is text. It is independent of the currentState
  /// meshnetEnabled above.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_meshnetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_meshnetEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_meshnetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_meshnetEnabled_meta();

  /// <summary>
  /// userPreferences meshnetEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_meshnetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_meshnetEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_meshnetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_meshnetEnabled_value();

  /// <summary>
  /// meteredVpnConnectionEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta();

  /// <summary>
  /// meteredVpnConnectionEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_value();

  /// <summary>
  /// mfaEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_mfaEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_mfaEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_mfaEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_mfaEnabled_meta();

  /// <summary>
  /// mfaEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_mfaEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_mfaEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_mfaEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_mfaEnabled_value();

  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_obfuscationEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_obfuscationEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_meta();

  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_obfuscationEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_obfuscationEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_value();

  /// <summary>
  /// postQuantumEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_postQuantumEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_postQuantumEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_meta();

  /// <summary>
  /// postQuantumEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_postQuantumEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_postQuantumEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_value();

  /// <summary>
  /// userPreferences protocol's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_protocol_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_protocol_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_protocol_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_protocol_meta();

  /// <summary>
  /// userPreferences protocol's _value is an int; it has its own entry point apart from
  /// currentState protocol.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_protocol_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_protocol_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_protocol_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_protocol_value();

  /// <summary>
  /// pushNotificationsEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_meta();

  /// <summary>
  /// pushNotificationsEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_value();

  /// <summary>
  /// remoteAccessEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_meta();

  /// <summary>
  /// remoteAccessEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_value();

  /// <summary>
  /// routingEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_routingEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_routingEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_routingEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_routingEnabled_meta();

  /// <summary>
  /// routingEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_routingEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_routingEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_routingEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_routingEnabled_value();

  /// <summary>
  /// userPreferences serverCity's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverCity_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverCity_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverCity_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverCity_meta();

  /// <summary>
  /// userPreferences serverCity's _value is a string, matching the type of currentState serverCity.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverCity_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverCity_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverCity_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverCity_value();

  /// <summary>
  /// userPreferences serverCountry's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverCountry_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverCountry_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverCountry_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverCountry_meta();

  /// <summary>
  /// userPreferences serverCountry's _value is a string.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverCountry_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverCountry_value([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverCountry_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverCountry_value();

  /// <summary>
  /// userPreferences serverGroup's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverGroup_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverGroup_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverGroup_meta();

  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_serverGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_serverGroup_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_serverGroup_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_serverGroup_value();

  /// <summary>
  /// showApplicationIn's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_showApplicationIn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_showApplicationIn_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_showApplicationIn_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_showApplicationIn_meta();

  /// <summary>
  /// showApplicationIn's _value is a 32-bit int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_showApplicationIn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_showApplicationIn_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_showApplicationIn_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_showApplicationIn_value();

  /// <summary>
  /// splitTunnelingEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_meta();

  /// <summary>
  /// splitTunnelingEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_value();

  /// <summary>
  /// tapJackingProtectionEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_meta();

  /// <summary>
  /// tapJackingProtectionEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_value();

  /// <summary>
  /// userPreferences technology's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_technology_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_technology_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_technology_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_technology_meta();

  /// <summary>
  /// userPreferences technology's _value is an int, apart from the currentState technology export.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_technology_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_technology_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_technology_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_technology_value();

  /// <summary>
  /// userPreferences threatProtectionLiteEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_meta();

  /// <summary>
  /// This _value is a one-byte bool, set independently of the currentState field with the same
  /// name.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_value();

  /// <summary>
  /// Note the lowercase p in threatprotectionEnabled. It is a separate export from
  /// threatProtectionLiteEnabled, and the entry point string must match that spelling exactly or
  /// the import fails on first call.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_meta();

  /// <summary>
  /// threatprotectionEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_value();

  /// <summary>
  /// uiLanguage's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_uiLanguage_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_uiLanguage_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_uiLanguage_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_uiLanguage_meta();

  /// <summary>
  /// uiLanguage's _value is an int, not a language string.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_uiLanguage_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_uiLanguage_value(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_uiLanguage_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_uiLanguage_value();

  /// <summary>
  /// widgetEnabled's _meta part is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_widgetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_widgetEnabled_meta([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_widgetEnabled_meta", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_widgetEnabled_meta();

  /// <summary>
  /// widgetEnabled's _value is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_application_config_userPreferences_widgetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_application_config_userPreferences_widgetEnabled_value([MarshalAs(UnmanagedType.U1)] bool val);

  /// <summary>
  /// Clears widgetEnabled's _value, the last of the application config exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_application_config_userPreferences_widgetEnabled_value", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_application_config_userPreferences_widgetEnabled_value();

  /// <summary>
  /// Device fields have no _meta part: each one is a single set export plus a single unset. brand
  /// takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_brand", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_brand([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Takes no arguments; a device field can only be cleared this way, since there is no _meta
  /// export to unset.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_brand", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_brand();

  /// <summary>
  /// browser_name takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_browser_name", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_browser_name([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_browser_name", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_browser_name();

  /// <summary>
  /// browser_userAgent takes one string; a user agent with non-ASCII characters still arrives
  /// intact, because the text is converted to UTF-8.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_browser_userAgent", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_browser_userAgent([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_browser_userAgent", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_browser_userAgent();

  /// <summary>
  /// browser_version takes a string, so a version with several dotted parts is passed whole.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_browser_version", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_browser_version([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_browser_version", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_browser_version();

  /// <summary>
  /// device_fp takes text; user_fp further down is a separate export.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_fp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_fp([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_fp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_fp();

  /// <summary>
  /// location_city takes text; country and region follow as their own exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_location_city", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_location_city([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_location_city", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_location_city();

  /// <summary>
  /// location_country takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_location_country", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_location_country([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_location_country", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_location_country();

  /// <summary>
  /// location_region takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_location_region", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_location_region([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_location_region", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_location_region();

  /// <summary>
  /// model takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_model", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_model([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_model", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_model();

  /// <summary>
  /// os takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_os", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_os([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_os", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_os();

  /// <summary>
  /// ram_availableMemory is a 32-bit signed int, so a value above 2147483647 cannot be passed and
  /// must be scaled or clamped first.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_ram_availableMemory", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_ram_availableMemory(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_ram_availableMemory", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_ram_availableMemory();

  /// <summary>
  /// ram_brand takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_ram_brand", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_ram_brand([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_ram_brand", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_ram_brand();

  /// <summary>
  /// ram_module takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_ram_module", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_ram_module([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_ram_module", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_ram_module();

  /// <summary>
  /// ram_totalMemory has the same 32-bit int limit as ram_availableMemory.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_ram_totalMemory", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_ram_totalMemory(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_ram_totalMemory", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_ram_totalMemory();

  /// <summary>
  /// resolution is passed as one string, not as separate width and height numbers.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_resolution", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_resolution([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_resolution", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_resolution();

  /// <summary>
  /// timeZone takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_timeZone", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_timeZone([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_timeZone", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_timeZone();

  /// <summary>
  /// Unlike most device fields, type takes an int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_device_type", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_device_type(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_device_type", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_device_type();

  /// <summary>
  /// user_fp takes text; it is set independently of device_fp.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_fp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_fp([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_fp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_fp();

  /// <summary>
  /// activationDate is text here, whereas currentState lastCacheDate and tokenRenewDate take ints.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_activationDate", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_activationDate([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_activationDate", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_activationDate();

  /// <summary>
  /// frequencyInterval is an int and frequencyUnit below is text, so the interval and its unit are
  /// set through two separate calls.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_frequencyInterval", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_frequencyInterval(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_frequencyInterval", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_frequencyInterval();

  /// <summary>
  /// frequencyUnit takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_frequencyUnit", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_frequencyUnit([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_frequencyUnit", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_frequencyUnit();

  /// <summary>
  /// isActive is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_isActive", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_isActive([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_isActive", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_isActive();

  /// <summary>
  /// isNewCustomer is a one-byte bool.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_isNewCustomer", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_isNewCustomer([MarshalAs(UnmanagedType.U1)] bool val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_isNewCustomer", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_isNewCustomer();

  /// <summary>
  /// merchantId is a 32-bit signed int.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_merchantId", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_merchantId(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_merchantId", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_merchantId();

  /// <summary>
  /// paymentAmount is a 32-bit float, so it carries about seven significant digits; for example
  /// 9.99 arrives as roughly 9.98999977.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_paymentAmount", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_paymentAmount(float val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_paymentAmount", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_paymentAmount();

  /// <summary>
  /// paymentCurrency takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_paymentCurrency", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_paymentCurrency([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_paymentCurrency", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_paymentCurrency();

  /// <summary>
  /// paymentProvider takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_paymentProvider", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_paymentProvider([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_paymentProvider", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_paymentProvider();

  /// <summary>
  /// paymentStatus is text, separate from subscriptionStatus below.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_paymentStatus", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_paymentStatus([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_paymentStatus", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_paymentStatus();

  /// <summary>
  /// planId is a 32-bit int, while planType below is text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_planId", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_planId(int val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_planId", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_planId();

  /// <summary>
  /// planType takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_planType", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_planType([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_planType", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_planType();

  /// <summary>
  /// subscriptionStatus takes text.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_currentState_subscriptionStatus", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_currentState_subscriptionStatus([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_currentState_subscriptionStatus", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_currentState_subscriptionStatus();

  /// <summary>
  /// The subscription history goes in as a single string.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_user_subscription_history", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_user_subscription_history([MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  [DllImport(LibraryName, EntryPoint = "bridalia_unset_context_user_subscription_history", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_unset_context_user_subscription_history();

  /// <summary>
  /// The first send export takes four ints in a fixed order. isAlteredFlowOnMelranexAccount is an
  /// int here, not a U1 bool, so it travels as four bytes.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_authorization_register", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_authorization_register(int eventDuration, int eventStatus, int eventTrigger, int isAlteredFlowOnMelranexAccount);

  /// <summary>
  /// Same four-int layout as register; the arguments are matched by position only.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_authorization_login", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_authorization_login(int eventDuration, int eventStatus, int eventTrigger, int isAlteredFlowOnMelranexAccount);

  /// <summary>
  /// Same four-int layout as register and login.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_authorization_logout", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_authorization_logout(int eventDuration, int eventStatus, int eventTrigger, int isAlteredFlowOnMelranexAccount);

  /// <summary>
  /// Takes seventeen positional parameters. Swapping two adjacent ints, such as eventStatus and
  /// eventTrigger, still compiles and marshals but sends the wrong data, because nothing matches
  /// them by name.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_servers_connect", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_servers_connect(int connectionDuration, [MarshalAs(UnmanagedType.LPUTF8Str)] string connectionFunnel, int eventDuration, int eventStatus, int eventTrigger, int targetConnectionPreset, int targetProtocol, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCity, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCountry, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerDomain, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerGroup, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerIp, int targetServerListSource, int targetServerSelectionRule, int targetTechnology, int threatProtectionLiteEnabled, int vpnConnectionTrigger);

  /// <summary>
  /// Same seventeen-parameter layout as connect. threatProtectionLiteEnabled travels as an int
  /// here, unlike the bool context setters.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_servers_stayOnVpn", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_servers_stayOnVpn(int connectionDuration, [MarshalAs(UnmanagedType.LPUTF8Str)] string connectionFunnel, int eventDuration, int eventStatus, int eventTrigger, int targetConnectionPreset, int targetProtocol, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCity, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCountry, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerDomain, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerGroup, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerIp, int targetServerListSource, int targetServerSelectionRule, int targetTechnology, int threatProtectionLiteEnabled, int vpnConnectionTrigger);

  /// <summary>
  /// Same layout as connect and stayOnVpn, so one set of arguments fits all three exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_servers_disconnect", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_servers_disconnect(int connectionDuration, [MarshalAs(UnmanagedType.LPUTF8Str)] string connectionFunnel, int eventDuration, int eventStatus, int eventTrigger, int targetConnectionPreset, int targetProtocol, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCity, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerCountry, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerDomain, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerGroup, [MarshalAs(UnmanagedType.LPUTF8Str)] string targetServerIp, int targetServerListSource, int targetServerSelectionRule, int targetTechnology, int threatProtectionLiteEnabled, int vpnConnectionTrigger);

  /// <summary>
  /// Only four ints: connectionDuration followed by the event duration, status and trigger.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_servers_connectToMeshnetDevice", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_servers_connectToMeshnetDevice(int connectionDuration, int eventDuration, int eventStatus, int eventTrigger);

  /// <summary>
  /// Same four-int layout as connectToMeshnetDevice.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(int connectionDuration, int eventDuration, int eventStatus, int eventTrigger);

  /// <summary>
  /// Twelve parameters: limits and offset are text rather than ints, so numbers are passed as
  /// strings, while dnsResolutionTime and responseCode are ints.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestServers", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestServers([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same twelve-parameter layout as requestServers.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestTokenCreation", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestTokenCreation([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same layout; responseSummary and transferProtocol are the last two strings.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestServiceCredentials", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestServiceCredentials([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same layout as the other apiRequest exports.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestUserServices", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestUserServices([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same layout; apiHostName comes first.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestCurrentUser", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestCurrentUser([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same twelve-parameter layout.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestTokenRenew", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestTokenRenew([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same layout.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestServersTechnologyConfiguration", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestServersTechnologyConfiguration([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Same layout as every other apiRequest export.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_apiRequest_requestServersRecommendations", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_apiRequest_requestServersRecommendations([MarshalAs(UnmanagedType.LPUTF8Str)] string apiHostName, int dnsResolutionTime, int eventDuration, int eventStatus, int eventTrigger, [MarshalAs(UnmanagedType.LPUTF8Str)] string limits, [MarshalAs(UnmanagedType.LPUTF8Str)] string offset, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFields, [MarshalAs(UnmanagedType.LPUTF8Str)] string requestFilters, int responseCode, [MarshalAs(UnmanagedType.LPUTF8Str)] string responseSummary, [MarshalAs(UnmanagedType.LPUTF8Str)] string transferProtocol);

  /// <summary>
  /// Takes one int period.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_status_startTrial", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_status_startTrial(int period);

  /// <summary>
  /// Takes one int period, like startTrial.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_status_heartbeat", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_status_heartbeat(int period);

  /// <summary>
  /// Takes one int period.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_status_openApp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_status_openApp(int period);

  /// <summary>
  /// startPoint is a plain int, so an enum value has to be cast first; for example
  /// (int)BridaliaStartPoint.UserLogon is 1.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_status_appStart", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_status_appStart(int eventDuration, int eventStatus, int eventTrigger, int startPoint, int finishScreen);

  /// <summary>
  /// Takes one int period.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_serviceQuality_status_firstOpenApp", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_serviceQuality_status_firstOpenApp(int period);

  /// <summary>
  /// itemType is an int between three strings; a null formReference, itemName or itemValue arrives
  /// as a null pointer.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_uiItems_click", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_uiItems_click([MarshalAs(UnmanagedType.LPUTF8Str)] string formReference, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, int itemType, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// Same layout as click.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_uiItems_hover", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_uiItems_hover([MarshalAs(UnmanagedType.LPUTF8Str)] string formReference, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, int itemType, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// Same layout as click and hover.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_uiItems_show", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_uiItems_show([MarshalAs(UnmanagedType.LPUTF8Str)] string formReference, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, int itemType, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// itemCategory comes first as an int, followed by two strings.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_notifications_show", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_notifications_show(int itemCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// Same layout as notifications_show.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_notifications_open", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_notifications_open(int itemCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// Same layout as notifications_show.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_userInterface_notifications_close", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_userInterface_notifications_close(int itemCategory, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemName, [MarshalAs(UnmanagedType.LPUTF8Str)] string itemValue);

  /// <summary>
  /// Two ints followed by one string, in the order arbitraryIntegerValue, logLevel, message.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_developer_logging_log", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_developer_logging_log(int arbitraryIntegerValue, int logLevel, [MarshalAs(UnmanagedType.LPUTF8Str)] string message);

  /// <summary>
  /// Two ints followed by three strings; developerNote, message and name are easy to swap, since
  /// all three are strings passed by position.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_developer_exceptionHandling_catchException", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_developer_exceptionHandling_catchException(int arbitraryIntegerValue, int code, [MarshalAs(UnmanagedType.LPUTF8Str)] string developerNote, [MarshalAs(UnmanagedType.LPUTF8Str)] string message, [MarshalAs(UnmanagedType.LPUTF8Str)] string name);

  /// <summary>
  /// The only setter that takes a key, so the field is named at run time by the key rather than by
  /// the entry point.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_set_context_developer_string", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_set_context_developer_string([MarshalAs(UnmanagedType.LPUTF8Str)] string key, [MarshalAs(UnmanagedType.LPUTF8Str)] string val);

  /// <summary>
  /// Takes two ints, networkInterfaceType and vpnAutoConnectType, in that order.
  /// </summary>
  [DllImport(LibraryName, EntryPoint = "bridalia_send_internal_helper_setOptionalContext", CallingConvention = CallingConvention.Cdecl)]
  public static extern uint bridalia_send_internal_helper_setOptionalContext(int networkInterfaceType, int vpnAutoConnectType);
}
