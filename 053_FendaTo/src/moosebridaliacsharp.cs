/*
 * Exposes a native telemetry library to C# as one flat static class whose methods pass their
 * arguments straight to moosebridaliacsharpPINVOKE and hand back whatever that call returns.
 * Callers set or clear context fields, or send events, and get a uint status for each call. Data
 * comes back the other way only through the callbacks given to moose_bridalia_init and the string
 * from bridalia_fetch_context. Enum parameters are narrowed to int before crossing, while strings,
 * bools, ints, longs and floats go through as typed. No method checks its arguments, tracks
 * whether init has run, or takes a lock, so call order, threading and error handling are left to
 * the caller.
 */
using System.Runtime.InteropServices;
using System.Collections.Generic;

/// <summary>
/// Static entry points for the native telemetry library. Each method forwards its arguments to the
/// matching moosebridaliacsharpPINVOKE call and returns that call's status code unchanged. Nothing
/// here checks the code, throws on failure, or keeps any state, so callers must inspect the
/// returned uint themselves.
/// </summary>
public class moosebridaliacsharp {
  /// <summary>
  /// Delegate type that takes an endpoint, a header list and a byte payload, and returns an int.
  /// The two Bridalia marshalers are named by strings that are resolved at run time, so renaming or
  /// moving either marshaler class still compiles but fails when the delegate is first marshaled.
  /// SizeParamIndex counts parameters from zero (endpoint 0, headers 1, ar 2, ElemCnt 3), so the
  /// length of ar comes from ElemCnt. With ElemCnt 5 the array holds five bytes, and reordering the
  /// parameters would point the size at the wrong one.
  /// </summary>
  public delegate int SendEventDelegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BridaliaUTF8Marshaler")] string endpoint, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BridaliaStringArrayMarshaler")] List<string> headers, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=3)] byte[] ar, long ElemCnt);
  /// <summary>
  /// Shape of the error_callback that moose_bridalia_init accepts: two uint values and a message,
  /// with a void return, so nothing the handler decides can be passed back through this signature.
  /// The message uses the same UTF-8 custom marshaler by name as the other delegate strings, so
  /// that marshaler's class name must stay in step with every one of these attributes.
  /// </summary>
  public delegate void ErrorDelegate(uint content_type, uint user_agent, [MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BridaliaUTF8Marshaler")] string msg);
  /// <summary>
  /// Shape of init_callback: one uint in and nothing out. Its argument has the same type as the
  /// uint that moose_bridalia_init returns, but the two arrive by different routes. The return
  /// value comes back when the call ends, and this argument arrives whenever the library invokes
  /// the callback.
  /// </summary>
  public delegate void InitDelegate(uint result);
  /// <summary>
  /// Takes an origin string, marshaled as UTF-8 by the named custom marshaler, and an int timeout,
  /// and returns a signed int. The static wrappers return uint, so a result from this delegate and
  /// a status from a wrapper are not the same type and need a cast to compare.
  /// </summary>
  public delegate int ConfigureDelegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BridaliaUTF8Marshaler")] string origin, int timeout);
  /// <summary>
  /// Takes no arguments and returns a signed int, like ConfigureDelegate and SendEventDelegate,
  /// rather than the uint used by the static methods.
  /// </summary>
  public delegate int CloseDelegate();
  /// <summary>
  /// Receives a body string through the UTF-8 custom marshaler and an int named sent, and returns
  /// nothing. As with the other delegates here, the marshaler is chosen by a type-name string, so
  /// the compiler gives no warning if that name stops matching a class.
  /// </summary>
  public delegate void EventSentDelegate([MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "BridaliaUTF8Marshaler")] string body, int sent);

  /// <summary>
  /// Hands the identity strings, the prod flag and both callbacks to native code in one call.
  /// Nothing in this method stores init_callback or error_callback. A caller that passes a lambda
  /// or method group without keeping its own reference leaves the delegate open to garbage
  /// collection, and that matters if native code invokes it after this returns. Holding each
  /// delegate in a long-lived field keeps it reachable. The uint returned here describes this call
  /// only and is separate from whatever later reaches init_callback.
  /// </summary>
  public static uint moose_bridalia_init(string event_path, string app_name, string app_version, string exp_moose_ver, bool prod, InitDelegate init_callback, ErrorDelegate error_callback) {
    // Arguments keep their positions across the boundary. event_path, app_name, app_version and
    // exp_moose_ver are four strings in a row, so swapping any two compiles and is forwarded
    // swapped.
    return moosebridaliacsharpPINVOKE.moose_bridalia_init(event_path, app_name, app_version, exp_moose_ver, prod, init_callback, error_callback);
  }

  /// <summary>
  /// Takes no arguments and has nothing to release on the managed side. The delegates given to
  /// moose_bridalia_init stay the caller's to drop, and nothing in this class blocks setter or send
  /// calls after this method returns.
  /// </summary>
  public static uint moose_bridalia_deinit() {
    return moosebridaliacsharpPINVOKE.moose_bridalia_deinit();
  }

  /// <summary>
  /// Besides bridalia_enable, the only method that does not return a uint. The context comes back
  /// as the string produced by the PINVOKE layer, so there is no status code, and a caller must
  /// judge the result from the string alone.
  /// </summary>
  public static string bridalia_fetch_context() {
    return moosebridaliacsharpPINVOKE.bridalia_fetch_context();
  }

  /// <summary>
  /// Takes no arguments and, like the setters, reports only through its uint. A caller that
  /// discards the value cannot tell a flush that failed from one that worked.
  /// </summary>
  public static uint bridalia_flush_changes() {
    return moosebridaliacsharpPINVOKE.bridalia_flush_changes();
  }

  /// <summary>
  /// Unlike its counterpart bridalia_disable, this call returns nothing, so a failure to enable
  /// cannot be seen from managed code.
  /// </summary>
  public static void bridalia_enable() {
    moosebridaliacsharpPINVOKE.bridalia_enable();
  }

  /// <summary>
  /// Returns a status code, unlike bridalia_enable.
  /// </summary>
  public static uint bridalia_disable() {
    return moosebridaliacsharpPINVOKE.bridalia_disable();
  }

  /// <summary>
  /// Each context field below comes as a set and unset pair, and the application-config fields have
  /// two such pairs. The _meta pair always takes a string, and the _value pair takes a type that
  /// varies by field: string, bool, int or an enum. The halves are separate native calls, so in
  /// this class setting one never sets or clears the other.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_activeNetworkInterface_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_activeNetworkInterface_meta(val);
  }

  /// <summary>
  /// Unset takes no argument, so clearing a field is its own call rather than passing null or an
  /// empty string to the setter. The wrapper does not turn one into the other.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_activeNetworkInterface_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_activeNetworkInterface_meta();
  }

  /// <summary>
  /// The enum is cast to int, so native code receives the member's underlying number, not its name.
  /// An out-of-range value such as (BridaliaNetworkInterfaceType)99 compiles and is forwarded as 99
  /// without any check here. Renumbering or reordering the enum's members changes what is sent
  /// under the same name.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_activeNetworkInterface_value(BridaliaNetworkInterfaceType val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_activeNetworkInterface_value((int)val);
  }

  /// <summary>
  /// Clears only the _value half of activeNetworkInterface; the _meta string set above has its own
  /// unset call and is untouched by this one.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_activeNetworkInterface_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_activeNetworkInterface_value();
  }

  /// <summary>
  /// activeScreen has history calls, but they are all named for its _value half. This _meta pair
  /// has no history methods of its own and behaves like every other _meta pair.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_activeScreen_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_activeScreen_meta(val);
  }

  /// <summary>
  /// Clears the activeScreen meta string only; the three history calls below are not involved.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_activeScreen_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_activeScreen_meta();
  }

  /// <summary>
  /// A free-form string, unlike the enum-typed network interface field, so no fixed set of screen
  /// names is enforced on the managed side. The history calls that follow are the only per-field
  /// history controls in this class, and they are named after this value.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_activeScreen_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_activeScreen_value(val);
  }

  /// <summary>
  /// Clears the current activeScreen value. Nothing in the wrapper also calls the history clear, so
  /// clearing the value and clearing its history are two separate steps for the caller.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_activeScreen_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_activeScreen_value();
  }

  /// <summary>
  /// First of three history calls for activeScreen_value, all returning uint. This one takes no
  /// argument, while the capacity and squash-length calls each take a number.
  /// </summary>
  public static uint bridalia_history_clear_context_application_config_currentState_activeScreen_value() {
    return moosebridaliacsharpPINVOKE.bridalia_history_clear_context_application_config_currentState_activeScreen_value();
  }

  /// <summary>
  /// capacity is unsigned, so a negative count cannot be passed without an explicit cast.
  /// (uint)(-1) in an unchecked context becomes 4,294,967,295 and is forwarded as that. Zero is
  /// forwarded as zero, and the wrapper does not interpret either value.
  /// </summary>
  public static uint bridalia_history_set_capacity_context_application_config_currentState_activeScreen_value(uint capacity) {
    return moosebridaliacsharpPINVOKE.bridalia_history_set_capacity_context_application_config_currentState_activeScreen_value(capacity);
  }

  /// <summary>
  /// squash_len is a 64-bit signed long, wider than capacity's 32-bit uint and able to carry
  /// negative numbers. Any long, including negatives and long.MaxValue, is passed on without a
  /// range check.
  /// </summary>
  public static uint bridalia_history_set_squash_len_context_application_config_currentState_activeScreen_value(long squash_len) {
    return moosebridaliacsharpPINVOKE.bridalia_history_set_squash_len_context_application_config_currentState_activeScreen_value(squash_len);
  }

  /// <summary>
  /// A field named ipv6Enabled also appears under userPreferences further down. The two paths are
  /// different native calls with no link between them in this class, so updating this currentState
  /// copy does not update the preference copy, and the reverse holds too.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_ipv6Enabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_ipv6Enabled_meta(val);
  }

  /// <summary>
  /// Clears only the currentState ipv6Enabled meta string; the userPreferences field of the same
  /// name has its own unset.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_ipv6Enabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_ipv6Enabled_meta();
  }

  /// <summary>
  /// A plain bool with only two states, unlike the BridaliaOptBool arguments of the send methods.
  /// There is no third value here, so "not known" is expressed by calling the matching unset rather
  /// than by choosing true or false.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_ipv6Enabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_ipv6Enabled_value(val);
  }

  /// <summary>
  /// Removes the value entirely, which is different from setting it to false; a caller wanting
  /// "off" should use the setter, and one wanting "absent" should use this.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_ipv6Enabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_ipv6Enabled_value();
  }

  /// <summary>
  /// The meta half takes a string even though this field's value is a bool, so the compiler does
  /// not tie the meta to the value's type in any way.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isLoggedIn_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isLoggedIn_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isLoggedIn_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isLoggedIn_meta();
  }

  /// <summary>
  /// Login state has only the two bool states here; a caller that wants to report the state as
  /// unknown has to use the unset call below instead.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isLoggedIn_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isLoggedIn_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isLoggedIn_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isLoggedIn_value();
  }

  /// <summary>
  /// The meta string for isOnVpn is set independently of the protocol and technology metas, even
  /// though all sit under currentState.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isOnVpn_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isOnVpn_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isOnVpn_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isOnVpn_meta();
  }

  /// <summary>
  /// Reported separately from the protocol and technology fields. A caller can set isOnVpn to true
  /// while those are unset or hold older values, and nothing here checks that they agree.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isOnVpn_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isOnVpn_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isOnVpn_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isOnVpn_value();
  }

  /// <summary>
  /// The isp and ispAsn fields each have their own meta and value pairs; setting one pair leaves
  /// the other untouched in this class.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isp_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isp_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isp_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isp_meta();
  }

  /// <summary>
  /// Free-form string with no length or format check in the wrapper; how it is converted for native
  /// code is decided by the PINVOKE declaration, not here.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_isp_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_isp_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_isp_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_isp_value();
  }

  /// <summary>
  /// Meta string for ispAsn, separate from the isp meta above even though the two values are often
  /// set together.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_ispAsn_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_ispAsn_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_ispAsn_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_ispAsn_meta();
  }

  /// <summary>
  /// Passed as a string rather than a number, so whatever textual form the caller builds is
  /// forwarded without parsing or validation.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_ispAsn_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_ispAsn_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_ispAsn_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_ispAsn_value();
  }

  /// <summary>
  /// Meta string for lastCacheDate; its value half takes an int, but the meta still takes text like
  /// every other _meta setter.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_lastCacheDate_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_lastCacheDate_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_lastCacheDate_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_lastCacheDate_meta();
  }

  /// <summary>
  /// A date carried as a 32-bit signed int, unlike activationDate under the user subscription,
  /// which is a string. The meaning of the number is left to the caller and whatever reads it, and
  /// nothing above 2,147,483,647 can be expressed. A long source value needs an explicit cast, and
  /// in an unchecked context a value too large wraps to a negative number.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_lastCacheDate_value(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_lastCacheDate_value(val);
  }

  /// <summary>
  /// Removes the date value; passing 0 to the setter instead would send 0 as a real value, which is
  /// a different outcome from this call.
  /// </summary>
  public static uint bridalia_unset_context_application_config_currentState_lastCacheDate_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_lastCacheDate_value();
  }

  /// <summary>
  /// meshnetEnabled exists under both currentState and userPreferences. This meta setter and the
  /// three calls after it touch only the currentState copy.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_meshnetEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_meshnetEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_meshnetEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_meshnetEnabled_meta();
  }

  /// <summary>
  /// Bool with two states; whether meshnet is in use now and whether it is preferred are reported
  /// through different setters, so they can differ.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_meshnetEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_meshnetEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_meshnetEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_meshnetEnabled_value();
  }

  /// <summary>
  /// Meta string for mobileNetworkType, independent of the activeNetworkInterface meta set earlier.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_mobileNetworkType_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_mobileNetworkType_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_mobileNetworkType_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_mobileNetworkType_meta();
  }

  /// <summary>
  /// BridaliaMobileNetworkType is a separate enum from the BridaliaNetworkInterfaceType used by
  /// activeNetworkInterface. The two fields are set by separate calls and can disagree, and each is
  /// cast to int on its own without a range check.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_mobileNetworkType_value(BridaliaMobileNetworkType val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_mobileNetworkType_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_currentState_mobileNetworkType_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_mobileNetworkType_value();
  }

  /// <summary>
  /// Meta for the currentState protocol; the userPreferences protocol further down has its own meta
  /// pair.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_protocol_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_protocol_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_protocol_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_protocol_meta();
  }

  /// <summary>
  /// This is the currentState copy of protocol and has no link to the userPreferences protocol
  /// setter. A preferred protocol and the one in use can therefore be reported with different
  /// values, and the wrapper sends whichever int it is given.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_protocol_value(BridaliaVpnConnectionProtocol val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_protocol_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_currentState_protocol_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_protocol_value();
  }

  /// <summary>
  /// Meta string for securityScore, even though the value half takes an int.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_securityScore_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_securityScore_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_securityScore_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_securityScore_meta();
  }

  /// <summary>
  /// Any int passes, including negatives, zero and int.MaxValue; no range is enforced before the
  /// call.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_securityScore_value(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_securityScore_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_securityScore_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_securityScore_value();
  }

  /// <summary>
  /// Meta for the currentState serverCity; the city preference under userPreferences has a separate
  /// meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverCity_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverCity_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverCity_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverCity_meta();
  }

  /// <summary>
  /// The currentState server fields (city, country, domain, group and ip) are five separate string
  /// setters. Nothing here sets or clears them as a group, so describing a new server means calling
  /// each one, and a skipped field is not reset by this class.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverCity_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverCity_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverCity_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverCity_value();
  }

  /// <summary>
  /// serverCountry appears under currentState and again under userPreferences. Both are strings,
  /// and the four meta and value setters are unrelated to one another here.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverCountry_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverCountry_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverCountry_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverCountry_meta();
  }

  /// <summary>
  /// String forwarded as given; the wrapper does not check it against serverCity or any fixed list
  /// of countries.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverCountry_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverCountry_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverCountry_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverCountry_value();
  }

  /// <summary>
  /// Meta string for serverDomain, kept apart from the serverIp meta even though both describe the
  /// same server.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverDomain_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverDomain_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverDomain_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverDomain_meta();
  }

  /// <summary>
  /// Domain passed as text with no parsing, so a host name and an address string are treated alike.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverDomain_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverDomain_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverDomain_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverDomain_value();
  }

  /// <summary>
  /// Meta for the currentState serverGroup, whose value is a string here.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverGroup_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverGroup_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverGroup_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverGroup_meta();
  }

  /// <summary>
  /// Under currentState the server group is a string, while the userPreferences serverGroup setter
  /// takes the moose.bridalia.BridaliaServerGroup enum. Code that copies a preference into current
  /// state has to convert between the two forms itself.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverGroup_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverGroup_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverGroup_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverGroup_value();
  }

  /// <summary>
  /// Meta string for serverIp, separate from the value set next.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverIp_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverIp_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverIp_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverIp_meta();
  }

  /// <summary>
  /// Address passed as text with no parsing, so IPv4 and IPv6 forms and a malformed string all go
  /// through the same way.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_serverIp_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_serverIp_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_serverIp_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_serverIp_value();
  }

  /// <summary>
  /// Meta for systemColorTheme under currentState; appColorTheme under userPreferences has its own
  /// meta pair.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_systemColorTheme_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_systemColorTheme_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_systemColorTheme_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_systemColorTheme_meta();
  }

  /// <summary>
  /// Cast to int like every enum setter here, so native code sees the member's number;
  /// (BridaliaColorTheme)42 would be forwarded as 42 unchecked.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_systemColorTheme_value(BridaliaColorTheme val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_systemColorTheme_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_currentState_systemColorTheme_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_systemColorTheme_value();
  }

  /// <summary>
  /// Meta string for the currentState technology field.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_technology_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_technology_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_technology_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_technology_meta();
  }

  /// <summary>
  /// currentState technology and protocol are two independent setters. The pair reported depends on
  /// both calls having been made, and setting one does not reset the other here.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_technology_value(BridaliaVpnConnectionTechnology val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_technology_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_currentState_technology_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_technology_value();
  }

  /// <summary>
  /// Meta for testGroup; like every meta here it is a string independent of the value.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_testGroup_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_testGroup_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_testGroup_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_testGroup_meta();
  }

  /// <summary>
  /// Free-form string; the wrapper neither limits it to known groups nor checks its length.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_testGroup_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_testGroup_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_testGroup_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_testGroup_value();
  }

  /// <summary>
  /// The currentState copy of threatProtectionLiteEnabled; a userPreferences field of the same name
  /// has its own calls further down.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_meta();
  }

  /// <summary>
  /// Two-state bool; clearing it is done with the unset below, not by passing false.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_threatProtectionLiteEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_threatProtectionLiteEnabled_value();
  }

  /// <summary>
  /// Meta string for tokenRenewDate, whose value half is an int.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_tokenRenewDate_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_tokenRenewDate_meta(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_tokenRenewDate_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_tokenRenewDate_meta();
  }

  /// <summary>
  /// Like lastCacheDate, a date carried as a 32-bit signed int whose meaning is set by the caller.
  /// It is limited to int's range, from -2,147,483,648 to 2,147,483,647, and values are forwarded
  /// without checks.
  /// </summary>
  public static uint bridalia_set_context_application_config_currentState_tokenRenewDate_value(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_currentState_tokenRenewDate_value(val);
  }

  public static uint bridalia_unset_context_application_config_currentState_tokenRenewDate_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_currentState_tokenRenewDate_value();
  }

  /// <summary>
  /// First of the userPreferences fields. They follow the same layout of meta and value set and
  /// unset pairs as the currentState fields, with the meta half always a string.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_appColorTheme_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_appColorTheme_meta(val);
  }

  /// <summary>
  /// Clears only the appColorTheme meta; the value half needs its own unset.
  /// </summary>
  public static uint bridalia_unset_context_application_config_userPreferences_appColorTheme_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_appColorTheme_meta();
  }

  /// <summary>
  /// The same BridaliaColorTheme enum is used for systemColorTheme under currentState. The two
  /// fields share int values, so changing the enum affects both.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_appColorTheme_value(BridaliaColorTheme val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_appColorTheme_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_appColorTheme_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_appColorTheme_value();
  }

  /// <summary>
  /// autoConnectEnabled (bool) and autoConnectType (enum) are set separately. A type can be
  /// reported while auto-connect is off, and nothing here checks the two against each other.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_autoConnectEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_autoConnectEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_meta();
  }

  /// <summary>
  /// Bool with two states; "not set" is expressed through the unset call rather than false.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_autoConnectEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_autoConnectEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_autoConnectEnabled_value();
  }

  /// <summary>
  /// Meta string for autoConnectType, independent of the autoConnectEnabled meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_autoConnectType_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_autoConnectType_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_autoConnectType_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_autoConnectType_meta();
  }

  /// <summary>
  /// BridaliaVpnAutoConnectType is cast to int; the same enum is the second argument of
  /// bridalia_send_internal_helper_setOptionalContext, so renumbering it changes what both calls
  /// send.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_autoConnectType_value(BridaliaVpnAutoConnectType val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_autoConnectType_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_autoConnectType_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_autoConnectType_value();
  }

  /// <summary>
  /// Meta for backgroundProcessesEnabled, a string like every other meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_meta();
  }

  /// <summary>
  /// Plain bool forwarded as given, with no third state.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_backgroundProcessesEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_backgroundProcessesEnabled_value();
  }

  /// <summary>
  /// Meta string for connectionAfterQuittingType.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_meta();
  }

  /// <summary>
  /// Enum cast to int; values outside BridaliaVpnConnectionAfterQuittingType's declared members are
  /// forwarded as their raw number.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_value(BridaliaVpnConnectionAfterQuittingType val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_connectionAfterQuittingType_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_connectionAfterQuittingType_value();
  }

  /// <summary>
  /// Meta string for connectionPreference.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_connectionPreference_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_connectionPreference_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_connectionPreference_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_connectionPreference_meta();
  }

  /// <summary>
  /// This enum, like BridaliaServerGroup, BridaliaStartPoint and BridaliaFinishScreen, is written
  /// with its moose.bridalia namespace, while the other enums are written unqualified. The class
  /// sits outside any namespace, so moving any of these enums to another namespace means updating
  /// these full names.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_connectionPreference_value(moose.bridalia.BridaliaConnectionPreference val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_connectionPreference_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_connectionPreference_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_connectionPreference_value();
  }

  /// <summary>
  /// Meta for customDnsEnabled, set apart from its bool value.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_customDnsEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_customDnsEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_customDnsEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_customDnsEnabled_meta();
  }

  /// <summary>
  /// Bool with two states; the DNS addresses themselves have no setter in this class.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_customDnsEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_customDnsEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_customDnsEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_customDnsEnabled_value();
  }

  /// <summary>
  /// Meta string for darkWebMonitorEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded unchanged; like all bool setters it cannot express an unknown state.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_darkWebMonitorEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_darkWebMonitorEnabled_value();
  }

  /// <summary>
  /// Meta for firewallEnabled, independent of the killSwitchEnabled meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_firewallEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_firewallEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_firewallEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_firewallEnabled_meta();
  }

  /// <summary>
  /// firewallEnabled and killSwitchEnabled are independent bool fields, each with its own set and
  /// unset, so reporting one never changes the other here.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_firewallEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_firewallEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_firewallEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_firewallEnabled_value();
  }

  /// <summary>
  /// Meta string for inAppNotificationsEnabled, separate from the pushNotificationsEnabled meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_meta();
  }

  /// <summary>
  /// In-app and push notification settings are two separate bools; setting one here does not touch
  /// the other.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_inAppNotificationsEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_inAppNotificationsEnabled_value();
  }

  /// <summary>
  /// The userPreferences copy of ipv6Enabled. It is separate from the currentState field of the
  /// same name, so each has to be updated on its own.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_ipv6Enabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_ipv6Enabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_ipv6Enabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_ipv6Enabled_meta();
  }

  /// <summary>
  /// Bool forwarded unchanged; it has no link to the currentState ipv6Enabled value.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_ipv6Enabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_ipv6Enabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_ipv6Enabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_ipv6Enabled_value();
  }

  /// <summary>
  /// Meta for killSwitchEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_killSwitchEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_killSwitchEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_meta();
  }

  /// <summary>
  /// Two-state bool; to report the setting as absent, use the unset call.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_killSwitchEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_killSwitchEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_killSwitchEnabled_value();
  }

  /// <summary>
  /// Meta string for localNetworkDiscoveryAllowed; the name ends in Allowed rather than Enabled,
  /// but the layout is the same.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_meta();
  }

  /// <summary>
  /// Bool forwarded as given; true and false are the only states it can send.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_localNetworkDiscoveryAllowed_value();
  }

  /// <summary>
  /// userPreferences copy of meshnetEnabled, distinct from the currentState field of the same name.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_meshnetEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_meshnetEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_meshnetEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_meshnetEnabled_meta();
  }

  /// <summary>
  /// Preference bool; the currentState meshnetEnabled setter is the separate call for whether
  /// meshnet is active now.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_meshnetEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_meshnetEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_meshnetEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_meshnetEnabled_value();
  }

  /// <summary>
  /// Meta string for meteredVpnConnectionEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_meta();
  }

  /// <summary>
  /// Two-state bool with no link to any network-type field.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_meteredVpnConnectionEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_meteredVpnConnectionEnabled_value();
  }

  /// <summary>
  /// Meta string for mfaEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_mfaEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_mfaEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_mfaEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_mfaEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded as given.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_mfaEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_mfaEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_mfaEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_mfaEnabled_value();
  }

  public static uint bridalia_set_context_application_config_userPreferences_obfuscationEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_obfuscationEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded as given; it is set independently of the protocol and technology preferences.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_obfuscationEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_obfuscationEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_obfuscationEnabled_value();
  }

  /// <summary>
  /// Meta string for postQuantumEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_postQuantumEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_postQuantumEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded unchanged, with no third state.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_postQuantumEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_postQuantumEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_postQuantumEnabled_value();
  }

  /// <summary>
  /// Meta for the userPreferences protocol, separate from the currentState protocol meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_protocol_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_protocol_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_protocol_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_protocol_meta();
  }

  /// <summary>
  /// This field shares the BridaliaVpnConnectionProtocol enum with currentState_protocol and with
  /// the targetProtocol argument of the server events.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_protocol_value(BridaliaVpnConnectionProtocol val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_protocol_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_protocol_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_protocol_value();
  }

  /// <summary>
  /// Meta string for pushNotificationsEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_meta();
  }

  /// <summary>
  /// Independent of inAppNotificationsEnabled; each bool is sent by its own call.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_pushNotificationsEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_pushNotificationsEnabled_value();
  }

  /// <summary>
  /// Meta string for remoteAccessEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded as given.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_remoteAccessEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_remoteAccessEnabled_value();
  }

  /// <summary>
  /// Meta string for routingEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_routingEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_routingEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_routingEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_routingEnabled_meta();
  }

  /// <summary>
  /// Two-state bool; clearing it needs the unset call below.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_routingEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_routingEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_routingEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_routingEnabled_value();
  }

  /// <summary>
  /// userPreferences copy of serverCity, distinct from the currentState serverCity meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverCity_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverCity_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverCity_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverCity_meta();
  }

  /// <summary>
  /// Preferred city as a free-form string; the wrapper does not compare it with the currentState
  /// city.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverCity_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverCity_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverCity_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverCity_value();
  }

  /// <summary>
  /// Meta for the userPreferences serverCountry.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverCountry_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverCountry_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverCountry_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverCountry_meta();
  }

  /// <summary>
  /// String forwarded unchecked; it has no tie to the currentState country or to the
  /// targetServerCountry argument of the server events.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverCountry_value(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverCountry_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverCountry_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverCountry_value();
  }

  /// <summary>
  /// Meta for the userPreferences serverGroup.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverGroup_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverGroup_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverGroup_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverGroup_meta();
  }

  /// <summary>
  /// Unlike the currentState serverGroup string and the string targetServerGroup argument of the
  /// server events, this takes an enum cast to int. Moving a value between this setter and either
  /// of those needs an explicit conversion by the caller.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_serverGroup_value(moose.bridalia.BridaliaServerGroup val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_serverGroup_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_serverGroup_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_serverGroup_value();
  }

  /// <summary>
  /// Meta string for showApplicationIn.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_showApplicationIn_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_showApplicationIn_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_showApplicationIn_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_showApplicationIn_meta();
  }

  /// <summary>
  /// BridaliaShowApplicationIn cast to int with no range check; any out-of-range cast is forwarded
  /// as its number.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_showApplicationIn_value(BridaliaShowApplicationIn val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_showApplicationIn_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_showApplicationIn_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_showApplicationIn_value();
  }

  /// <summary>
  /// Meta string for splitTunnelingEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded as given; the list of tunnelled applications has no setter here.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_splitTunnelingEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_splitTunnelingEnabled_value();
  }

  /// <summary>
  /// Meta string for tapJackingProtectionEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_meta();
  }

  /// <summary>
  /// Two-state bool forwarded unchanged.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_tapJackingProtectionEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_tapJackingProtectionEnabled_value();
  }

  /// <summary>
  /// Meta for the userPreferences technology, separate from the currentState technology meta.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_technology_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_technology_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_technology_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_technology_meta();
  }

  /// <summary>
  /// This field shares the BridaliaVpnConnectionTechnology enum with currentState_technology and
  /// with targetTechnology in the server events.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_technology_value(BridaliaVpnConnectionTechnology val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_technology_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_technology_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_technology_value();
  }

  /// <summary>
  /// userPreferences copy of threatProtectionLiteEnabled, distinct from the currentState field of
  /// the same name.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_meta();
  }

  /// <summary>
  /// Preference bool; the server events take a BridaliaOptBool of the same name, which can carry
  /// more than two states, while this cannot.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_threatProtectionLiteEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_threatProtectionLiteEnabled_value();
  }

  /// <summary>
  /// threatprotectionEnabled (lower-case p, no Lite) and threatProtectionLiteEnabled are distinct
  /// fields with distinct calls. Picking the wrong one from autocomplete compiles and sets the
  /// other field.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_meta();
  }

  /// <summary>
  /// Bool forwarded as given, independent of the Lite setting above.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_threatprotectionEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_threatprotectionEnabled_value();
  }

  /// <summary>
  /// Meta string for uiLanguage.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_uiLanguage_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_uiLanguage_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_uiLanguage_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_uiLanguage_meta();
  }

  /// <summary>
  /// Language is an enum cast to int rather than a string, so only languages with a member in
  /// BridaliaUiLanguage can be named without a raw cast. Such a cast is forwarded unchecked.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_uiLanguage_value(BridaliaUiLanguage val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_uiLanguage_value((int)val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_uiLanguage_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_uiLanguage_value();
  }

  /// <summary>
  /// Meta string for widgetEnabled.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_widgetEnabled_meta(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_widgetEnabled_meta(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_widgetEnabled_meta() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_widgetEnabled_meta();
  }

  /// <summary>
  /// Last userPreferences field; a two-state bool like most preferences here.
  /// </summary>
  public static uint bridalia_set_context_application_config_userPreferences_widgetEnabled_value(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_application_config_userPreferences_widgetEnabled_value(val);
  }

  public static uint bridalia_unset_context_application_config_userPreferences_widgetEnabled_value() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_application_config_userPreferences_widgetEnabled_value();
  }

  /// <summary>
  /// Device fields have a single set and unset each, with no meta counterpart, unlike the
  /// application-config fields above.
  /// </summary>
  public static uint bridalia_set_context_device_brand(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_brand(val);
  }

  /// <summary>
  /// Removes the brand; setting an empty string instead would send that string as a value.
  /// </summary>
  public static uint bridalia_unset_context_device_brand() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_brand();
  }

  /// <summary>
  /// Browser name, user agent and version are three separate strings. The wrapper does not derive
  /// one from another, so a caller that has only a user agent must set the other two itself if it
  /// wants them.
  /// </summary>
  public static uint bridalia_set_context_device_browser_name(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_browser_name(val);
  }

  public static uint bridalia_unset_context_device_browser_name() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_browser_name();
  }

  /// <summary>
  /// The user agent goes through as one opaque string with no parsing.
  /// </summary>
  public static uint bridalia_set_context_device_browser_userAgent(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_browser_userAgent(val);
  }

  public static uint bridalia_unset_context_device_browser_userAgent() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_browser_userAgent();
  }

  /// <summary>
  /// Version as text, so any format the caller uses is kept as written.
  /// </summary>
  public static uint bridalia_set_context_device_browser_version(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_browser_version(val);
  }

  public static uint bridalia_unset_context_device_browser_version() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_browser_version();
  }

  /// <summary>
  /// The device and user fp setters are distinct calls taking the same string type; mixing them up
  /// compiles and sends the string to the other field.
  /// </summary>
  public static uint bridalia_set_context_device_fp(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_fp(val);
  }

  public static uint bridalia_unset_context_device_fp() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_fp();
  }

  /// <summary>
  /// City, country and region are separate strings with no check that they belong together.
  /// </summary>
  public static uint bridalia_set_context_device_location_city(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_location_city(val);
  }

  public static uint bridalia_unset_context_device_location_city() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_location_city();
  }

  /// <summary>
  /// Country forwarded as given, with no format or list check in the wrapper.
  /// </summary>
  public static uint bridalia_set_context_device_location_country(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_location_country(val);
  }

  public static uint bridalia_unset_context_device_location_country() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_location_country();
  }

  /// <summary>
  /// Region set on its own; clearing city or country does not clear it.
  /// </summary>
  public static uint bridalia_set_context_device_location_region(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_location_region(val);
  }

  public static uint bridalia_unset_context_device_location_region() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_location_region();
  }

  /// <summary>
  /// Model string forwarded unchanged, independent of the brand.
  /// </summary>
  public static uint bridalia_set_context_device_model(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_model(val);
  }

  public static uint bridalia_unset_context_device_model() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_model();
  }

  /// <summary>
  /// Operating system as a single string; there is no separate version field in this class.
  /// </summary>
  public static uint bridalia_set_context_device_os(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_os(val);
  }

  public static uint bridalia_unset_context_device_os() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_os();
  }

  /// <summary>
  /// A 32-bit signed int, so anything above 2,147,483,647 must be scaled or clamped first. A long
  /// of 3,000,000,000 cast in an unchecked context wraps to -1,294,967,296 and would be forwarded
  /// as that.
  /// </summary>
  public static uint bridalia_set_context_device_ram_availableMemory(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_ram_availableMemory(val);
  }

  public static uint bridalia_unset_context_device_ram_availableMemory() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_ram_availableMemory();
  }

  /// <summary>
  /// RAM brand string, separate from the device brand.
  /// </summary>
  public static uint bridalia_set_context_device_ram_brand(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_ram_brand(val);
  }

  public static uint bridalia_unset_context_device_ram_brand() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_ram_brand();
  }

  /// <summary>
  /// Module description forwarded as text without parsing.
  /// </summary>
  public static uint bridalia_set_context_device_ram_module(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_ram_module(val);
  }

  public static uint bridalia_unset_context_device_ram_module() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_ram_module();
  }

  /// <summary>
  /// Same int range as availableMemory. Nothing compares the two here, so an available figure
  /// larger than the total is forwarded as given.
  /// </summary>
  public static uint bridalia_set_context_device_ram_totalMemory(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_ram_totalMemory(val);
  }

  public static uint bridalia_unset_context_device_ram_totalMemory() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_ram_totalMemory();
  }

  /// <summary>
  /// A single string rather than separate width and height, so the caller's format is passed
  /// through as is.
  /// </summary>
  public static uint bridalia_set_context_device_resolution(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_resolution(val);
  }

  public static uint bridalia_unset_context_device_resolution() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_resolution();
  }

  /// <summary>
  /// Time zone as text; no conversion or validation happens in the wrapper.
  /// </summary>
  public static uint bridalia_set_context_device_timeZone(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_timeZone(val);
  }

  public static uint bridalia_unset_context_device_timeZone() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_timeZone();
  }

  /// <summary>
  /// BridaliaDeviceType cast to int, with no check that the value names a declared member.
  /// </summary>
  public static uint bridalia_set_context_device_type(BridaliaDeviceType val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_device_type((int)val);
  }

  public static uint bridalia_unset_context_device_type() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_device_type();
  }

  /// <summary>
  /// User fp setter, distinct from the device one even though both take a string.
  /// </summary>
  public static uint bridalia_set_context_user_fp(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_fp(val);
  }

  public static uint bridalia_unset_context_user_fp() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_fp();
  }

  /// <summary>
  /// A date passed as a string, unlike lastCacheDate and tokenRenewDate, which take ints, so a
  /// caller building both needs two different formats.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_activationDate(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_activationDate(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_activationDate() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_activationDate();
  }

  /// <summary>
  /// The interval and its unit are set by two independent calls. Nothing here sets them together,
  /// so a caller changing one may need to change the other to keep them consistent.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_frequencyInterval(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_frequencyInterval(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_frequencyInterval() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_frequencyInterval();
  }

  /// <summary>
  /// Unit as free-form text; no list of accepted units is enforced in the wrapper.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_frequencyUnit(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_frequencyUnit(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_frequencyUnit() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_frequencyUnit();
  }

  /// <summary>
  /// Two-state bool; an unknown subscription state has to be expressed with the unset call.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_isActive(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_isActive(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_isActive() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_isActive();
  }

  /// <summary>
  /// Bool forwarded unchanged, independent of isActive.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_isNewCustomer(bool val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_isNewCustomer(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_isNewCustomer() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_isNewCustomer();
  }

  /// <summary>
  /// Identifier carried as int, so any value from int.MinValue to int.MaxValue goes through,
  /// negatives included.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_merchantId(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_merchantId(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_merchantId() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_merchantId();
  }

  /// <summary>
  /// A 32-bit float keeps about seven significant digits. 0.1 is stored as 0.100000001490116, and
  /// 123456.78 becomes 123456.78125, so large or precise amounts shift slightly before they reach
  /// native code.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_paymentAmount(float val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_paymentAmount(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_paymentAmount() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_paymentAmount();
  }

  /// <summary>
  /// Currency as text; it is not checked against paymentAmount or any code list.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_paymentCurrency(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_paymentCurrency(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_paymentCurrency() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_paymentCurrency();
  }

  /// <summary>
  /// Provider string forwarded as given.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_paymentProvider(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_paymentProvider(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_paymentProvider() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_paymentProvider();
  }

  /// <summary>
  /// paymentStatus and subscriptionStatus are two separate strings with separate calls; setting one
  /// does not update the other.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_paymentStatus(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_paymentStatus(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_paymentStatus() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_paymentStatus();
  }

  /// <summary>
  /// planId is an int while planType is a string, and the two are set by independent calls.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_planId(int val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_planId(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_planId() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_planId();
  }

  /// <summary>
  /// Plan type as free-form text forwarded unchanged.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_planType(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_planType(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_planType() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_planType();
  }

  /// <summary>
  /// Status string independent of isActive; nothing here keeps the bool and this text in agreement.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_currentState_subscriptionStatus(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_currentState_subscriptionStatus(val);
  }

  public static uint bridalia_unset_context_user_subscription_currentState_subscriptionStatus() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_currentState_subscriptionStatus();
  }

  /// <summary>
  /// The whole subscription history goes through as one string, with no capacity or clear calls
  /// like those for activeScreen_value.
  /// </summary>
  public static uint bridalia_set_context_user_subscription_history(string val) {
    return moosebridaliacsharpPINVOKE.bridalia_set_context_user_subscription_history(val);
  }

  public static uint bridalia_unset_context_user_subscription_history() {
    return moosebridaliacsharpPINVOKE.bridalia_unset_context_user_subscription_history();
  }

  /// <summary>
  /// The four authorization events share one signature. The optional-bool argument is a
  /// BridaliaOptBool cast to int rather than a bool, so it can carry more than two states, unlike
  /// the plain bool setters.
  /// </summary>
  public static uint bridalia_send_serviceQuality_authorization_register(int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaOptBool isAlteredFlowOnMelranexAccount) {
    // Four arguments in, four out, in the same order. eventStatus, eventTrigger and the
    // BridaliaOptBool are all narrowed to int, so native code cannot tell them apart by type, and
    // only their position keeps them straight.
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_authorization_register(eventDuration, (int)eventStatus, (int)eventTrigger, (int)isAlteredFlowOnMelranexAccount);
  }

  /// <summary>
  /// Same argument list and casts as register, sent to a different native entry point. A call made
  /// through the wrong wrapper reports the wrong event with no error here.
  /// </summary>
  public static uint bridalia_send_serviceQuality_authorization_login(int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaOptBool isAlteredFlowOnMelranexAccount) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_authorization_login(eventDuration, (int)eventStatus, (int)eventTrigger, (int)isAlteredFlowOnMelranexAccount);
  }

  /// <summary>
  /// Same four arguments again; eventDuration is an int with no range check, so negative durations
  /// are forwarded.
  /// </summary>
  public static uint bridalia_send_serviceQuality_authorization_logout(int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaOptBool isAlteredFlowOnMelranexAccount) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_authorization_logout(eventDuration, (int)eventStatus, (int)eventTrigger, (int)isAlteredFlowOnMelranexAccount);
  }

  /// <summary>
  /// connect, stayOnVpn and disconnect share this seventeen-argument list. targetServerCity,
  /// targetServerCountry, targetServerDomain, targetServerGroup and targetServerIp are five
  /// adjacent strings, so swapping any two compiles and is forwarded swapped. targetServerGroup is
  /// a string here, unlike the enum-typed serverGroup preference.
  /// </summary>
  public static uint bridalia_send_serviceQuality_servers_connect(int connectionDuration, string connectionFunnel, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaVpnConnectionPreset targetConnectionPreset, BridaliaVpnConnectionProtocol targetProtocol, string targetServerCity, string targetServerCountry, string targetServerDomain, string targetServerGroup, string targetServerIp, BridaliaServerListSource targetServerListSource, BridaliaServerSelectionRule targetServerSelectionRule, BridaliaVpnConnectionTechnology targetTechnology, BridaliaOptBool threatProtectionLiteEnabled, BridaliaVpnConnectionTrigger vpnConnectionTrigger) {
    // All seven enum arguments are cast to int, so after crossing they are seventeen ints and
    // strings in a fixed order, and native code relies on that position alone.
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_servers_connect(connectionDuration, connectionFunnel, eventDuration, (int)eventStatus, (int)eventTrigger, (int)targetConnectionPreset, (int)targetProtocol, targetServerCity, targetServerCountry, targetServerDomain, targetServerGroup, targetServerIp, (int)targetServerListSource, (int)targetServerSelectionRule, (int)targetTechnology, (int)threatProtectionLiteEnabled, (int)vpnConnectionTrigger);
  }

  /// <summary>
  /// Shares connect's argument list and casts exactly; only the native entry point differs.
  /// </summary>
  public static uint bridalia_send_serviceQuality_servers_stayOnVpn(int connectionDuration, string connectionFunnel, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaVpnConnectionPreset targetConnectionPreset, BridaliaVpnConnectionProtocol targetProtocol, string targetServerCity, string targetServerCountry, string targetServerDomain, string targetServerGroup, string targetServerIp, BridaliaServerListSource targetServerListSource, BridaliaServerSelectionRule targetServerSelectionRule, BridaliaVpnConnectionTechnology targetTechnology, BridaliaOptBool threatProtectionLiteEnabled, BridaliaVpnConnectionTrigger vpnConnectionTrigger) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_servers_stayOnVpn(connectionDuration, connectionFunnel, eventDuration, (int)eventStatus, (int)eventTrigger, (int)targetConnectionPreset, (int)targetProtocol, targetServerCity, targetServerCountry, targetServerDomain, targetServerGroup, targetServerIp, (int)targetServerListSource, (int)targetServerSelectionRule, (int)targetTechnology, (int)threatProtectionLiteEnabled, (int)vpnConnectionTrigger);
  }

  /// <summary>
  /// Same list again. connectionDuration and eventDuration are both ints, so passing them in each
  /// other's place compiles and is forwarded that way.
  /// </summary>
  public static uint bridalia_send_serviceQuality_servers_disconnect(int connectionDuration, string connectionFunnel, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, BridaliaVpnConnectionPreset targetConnectionPreset, BridaliaVpnConnectionProtocol targetProtocol, string targetServerCity, string targetServerCountry, string targetServerDomain, string targetServerGroup, string targetServerIp, BridaliaServerListSource targetServerListSource, BridaliaServerSelectionRule targetServerSelectionRule, BridaliaVpnConnectionTechnology targetTechnology, BridaliaOptBool threatProtectionLiteEnabled, BridaliaVpnConnectionTrigger vpnConnectionTrigger) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_servers_disconnect(connectionDuration, connectionFunnel, eventDuration, (int)eventStatus, (int)eventTrigger, (int)targetConnectionPreset, (int)targetProtocol, targetServerCity, targetServerCountry, targetServerDomain, targetServerGroup, targetServerIp, (int)targetServerListSource, (int)targetServerSelectionRule, (int)targetTechnology, (int)threatProtectionLiteEnabled, (int)vpnConnectionTrigger);
  }

  /// <summary>
  /// Takes only the two durations, status and trigger, and none of the target-server fields that
  /// connect needs.
  /// </summary>
  public static uint bridalia_send_serviceQuality_servers_connectToMeshnetDevice(int connectionDuration, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_servers_connectToMeshnetDevice(connectionDuration, eventDuration, (int)eventStatus, (int)eventTrigger);
  }

  /// <summary>
  /// Same four arguments as connectToMeshnetDevice, sent to its own native entry point.
  /// </summary>
  public static uint bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(int connectionDuration, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_servers_disconnectFromMeshnetDevice(connectionDuration, eventDuration, (int)eventStatus, (int)eventTrigger);
  }

  /// <summary>
  /// The eight apiRequest events share this twelve-argument list. limits and offset are strings,
  /// not ints, so paging numbers must be turned into text by the caller. responseCode and
  /// dnsResolutionTime are plain ints with no range check.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestServers(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestServers(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Seven arguments of this list are strings (apiHostName, limits, offset, requestFields,
  /// requestFilters, responseSummary, transferProtocol), so argument order is what keeps them
  /// straight; any two swapped still compile.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestTokenCreation(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestTokenCreation(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Same list and casts as the other apiRequest wrappers, so only the method chosen decides which
  /// event is reported.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestServiceCredentials(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestServiceCredentials(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Identical signature to requestServers; eventStatus and eventTrigger are narrowed to int in
  /// positions four and five.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestUserServices(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestUserServices(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Same twelve arguments; responseCode is forwarded as any int, so a caller with no response must
  /// choose a value itself.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestCurrentUser(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestCurrentUser(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Same shape as requestTokenCreation, with its own native entry point.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestTokenRenew(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestTokenRenew(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Same twelve-argument list as the other apiRequest events.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestServersTechnologyConfiguration(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestServersTechnologyConfiguration(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// Last of the apiRequest wrappers; its argument list matches the others exactly.
  /// </summary>
  public static uint bridalia_send_serviceQuality_apiRequest_requestServersRecommendations(string apiHostName, int dnsResolutionTime, int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, string limits, string offset, string requestFields, string requestFilters, int responseCode, string responseSummary, string transferProtocol) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_apiRequest_requestServersRecommendations(apiHostName, dnsResolutionTime, eventDuration, (int)eventStatus, (int)eventTrigger, limits, offset, requestFields, requestFilters, responseCode, responseSummary, transferProtocol);
  }

  /// <summary>
  /// startTrial, heartbeat, openApp and firstOpenApp each take only an int period; appStart sits
  /// among them with a five-argument list.
  /// </summary>
  public static uint bridalia_send_serviceQuality_status_startTrial(int period) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_status_startTrial(period);
  }

  /// <summary>
  /// Sends once per call. Nothing in this class repeats it on a timer, so any regular heartbeat has
  /// to be driven by the caller.
  /// </summary>
  public static uint bridalia_send_serviceQuality_status_heartbeat(int period) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_status_heartbeat(period);
  }

  /// <summary>
  /// period is forwarded as any int, including zero and negatives.
  /// </summary>
  public static uint bridalia_send_serviceQuality_status_openApp(int period) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_status_openApp(period);
  }

  /// <summary>
  /// startPoint and finishScreen come from the moose.bridalia namespace and, like eventStatus and
  /// eventTrigger, are cast to int in the order shown.
  /// </summary>
  public static uint bridalia_send_serviceQuality_status_appStart(int eventDuration, BridaliaEventStatus eventStatus, BridaliaEventTrigger eventTrigger, moose.bridalia.BridaliaStartPoint startPoint, moose.bridalia.BridaliaFinishScreen finishScreen) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_status_appStart(eventDuration, (int)eventStatus, (int)eventTrigger, (int)startPoint, (int)finishScreen);
  }

  /// <summary>
  /// Nothing here records whether this was already sent, so this class does not stop a second call.
  /// </summary>
  public static uint bridalia_send_serviceQuality_status_firstOpenApp(int period) {
    return moosebridaliacsharpPINVOKE.bridalia_send_serviceQuality_status_firstOpenApp(period);
  }

  /// <summary>
  /// click, hover and show share this four-argument list, with itemType as an enum between strings;
  /// formReference, itemName and itemValue can be swapped without a compile error.
  /// </summary>
  public static uint bridalia_send_userInterface_uiItems_click(string formReference, string itemName, BridaliaUserInterfaceItemType itemType, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_uiItems_click(formReference, itemName, (int)itemType, itemValue);
  }

  /// <summary>
  /// Same arguments and cast as click, sent to the hover entry point.
  /// </summary>
  public static uint bridalia_send_userInterface_uiItems_hover(string formReference, string itemName, BridaliaUserInterfaceItemType itemType, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_uiItems_hover(formReference, itemName, (int)itemType, itemValue);
  }

  /// <summary>
  /// Same list again, sent to the show entry point.
  /// </summary>
  public static uint bridalia_send_userInterface_uiItems_show(string formReference, string itemName, BridaliaUserInterfaceItemType itemType, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_uiItems_show(formReference, itemName, (int)itemType, itemValue);
  }

  /// <summary>
  /// itemCategory comes first here, while the uiItems events put their type enum third, so code
  /// moved between the two families needs its arguments reordered.
  /// </summary>
  public static uint bridalia_send_userInterface_notifications_show(BridaliaNotificationCategory itemCategory, string itemName, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_notifications_show((int)itemCategory, itemName, itemValue);
  }

  /// <summary>
  /// Same three arguments as notifications_show, sent to the open entry point.
  /// </summary>
  public static uint bridalia_send_userInterface_notifications_open(BridaliaNotificationCategory itemCategory, string itemName, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_notifications_open((int)itemCategory, itemName, itemValue);
  }

  /// <summary>
  /// Same list, sent to the close entry point.
  /// </summary>
  public static uint bridalia_send_userInterface_notifications_close(BridaliaNotificationCategory itemCategory, string itemName, string itemValue) {
    return moosebridaliacsharpPINVOKE.bridalia_send_userInterface_notifications_close((int)itemCategory, itemName, itemValue);
  }

  /// <summary>
  /// logLevel is an enum cast to int; arbitraryIntegerValue is forwarded beside it as any int.
  /// </summary>
  public static uint bridalia_send_developer_logging_log(int arbitraryIntegerValue, BridaliaLogLevel logLevel, string message) {
    return moosebridaliacsharpPINVOKE.bridalia_send_developer_logging_log(arbitraryIntegerValue, (int)logLevel, message);
  }

  /// <summary>
  /// arbitraryIntegerValue and code are two ints in the first two positions, and developerNote,
  /// message and name are three strings in a row, so swapped arguments of the same type are
  /// forwarded without complaint.
  /// </summary>
  public static uint bridalia_send_developer_exceptionHandling_catchException(int arbitraryIntegerValue, int code, string developerNote, string message, string name) {
    return moosebridaliacsharpPINVOKE.bridalia_send_developer_exceptionHandling_catchException(arbitraryIntegerValue, code, developerNote, message, name);
  }

  /// <summary>
  /// Sets one string field, named by key, in the context the developer events carry.
  /// </summary>
  public static uint bridalia_set_context_developer_string(string key, string val) {
    // key comes before val and both are strings; swapping them compiles and sets a field named by
    // the value.
    return moosebridaliacsharpPINVOKE.bridalia_set_context_developer_string(key, val);
  }

  /// <summary>
  /// Takes the same two enums as the activeNetworkInterface_value and autoConnectType_value setters
  /// and sends them in one call. It does not go through those setters, so the two paths are
  /// separate native calls.
  /// </summary>
  public static uint bridalia_send_internal_helper_setOptionalContext(BridaliaNetworkInterfaceType networkInterfaceType, BridaliaVpnAutoConnectType vpnAutoConnectType) {
    return moosebridaliacsharpPINVOKE.bridalia_send_internal_helper_setOptionalContext((int)networkInterfaceType, (int)vpnAutoConnectType);
  }

}
