#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace gRPCContracts {

#region Messages
/// <summary>
/// Holds the settings as a proto3 message of plain values. A field set to empty string, 0 or false
/// cannot be told apart from one never set, either on the wire or after parsing.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class ThreatProtectionSettingsRequest : pb::IMessage<ThreatProtectionSettingsRequest>, pb::IBufferMessage {
  /// <summary>
  /// Shared parser whose factory creates a fresh empty instance for each parse, so parsing through
  /// Parser never carries state over from a previous message.
  /// </summary>
  private static readonly pb::MessageParser<ThreatProtectionSettingsRequest> _parser = new pb::MessageParser<ThreatProtectionSettingsRequest>(() => new ThreatProtectionSettingsRequest());
  /// <summary>
  /// Stays null until parsing meets a tag this type doesn't handle. Every use below either checks
  /// for null or goes through UnknownFieldSet helpers that take a null set.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<ThreatProtectionSettingsRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 2 selects this message from the file descriptor's message list, which is in
    // declaration order. The index must stay in step with that order, or reflection and JSON
    // formatting would describe a different message.
    get { return global::gRPCContracts.SettingsContractReflection.Descriptor.MessageTypes[2]; }
  }

  /// <summary>
  /// Explicit interface member, so code working through IMessage reaches the same static
  /// descriptor.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ThreatProtectionSettingsRequest() {
  }

  /// <summary>
  /// Copies the fields one by one. The string fields can share references because .NET strings are
  /// immutable, while the unknown field set is cloned, so later merges into the copy leave the
  /// source untouched.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ThreatProtectionSettingsRequest(ThreatProtectionSettingsRequest other) : this() {
    threatProtectionFolderPath_ = other.threatProtectionFolderPath_;
    urlMonitoringEndpoint_ = other.urlMonitoringEndpoint_;
    urlMonitoringRefreshInterval_ = other.urlMonitoringRefreshInterval_;
    fileScanningReportOnOpen_ = other.fileScanningReportOnOpen_;
    fileScanningReportOnWrite_ = other.fileScanningReportOnWrite_;
    fileScanningReportAds_ = other.fileScanningReportAds_;
    fileScanningBrowsersOnly_ = other.fileScanningBrowsersOnly_;
    fileScanningMonitorExtensions_ = other.fileScanningMonitorExtensions_;
    fileScanningTimeout_ = other.fileScanningTimeout_;
    fileScanningNetworkTimeout_ = other.fileScanningNetworkTimeout_;
    clientVersion_ = other.clientVersion_;
    clientName_ = other.clientName_;
    isProd_ = other.isProd_;
    analyticsDatabasePath_ = other.analyticsDatabasePath_;
    currentSystemUser_ = other.currentSystemUser_;
    fullLoggingForLibsEnabled_ = other.fullLoggingForLibsEnabled_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public ThreatProtectionSettingsRequest Clone() {
    // Goes through the copy constructor, so changing either message afterwards leaves the other
    // unchanged.
    return new ThreatProtectionSettingsRequest(this);
  }

  /// <summary>Field number for the "ThreatProtectionFolderPath" field.</summary>
  public const int ThreatProtectionFolderPathFieldNumber = 1;
  /// <summary>
  /// Starts as the empty string, so the Length checks in hashing, sizing, writing and merging never
  /// meet null. The setter keeps that rule by having CheckNotNull throw ArgumentNullException on
  /// null; the other string fields below work the same way.
  /// </summary>
  private string threatProtectionFolderPath_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string ThreatProtectionFolderPath {
    get { return threatProtectionFolderPath_; }
    set {
      threatProtectionFolderPath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "UrlMonitoringEndpoint" field.</summary>
  public const int UrlMonitoringEndpointFieldNumber = 2;
  private string urlMonitoringEndpoint_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string UrlMonitoringEndpoint {
    get { return urlMonitoringEndpoint_; }
    set {
      urlMonitoringEndpoint_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "UrlMonitoringRefreshInterval" field.</summary>
  public const int UrlMonitoringRefreshIntervalFieldNumber = 3;
  /// <summary>
  /// Plain int32 with no range check in the setter. A negative value is accepted and costs ten
  /// bytes on the wire, because protobuf sign-extends int32 varints to 64 bits.
  /// </summary>
  private int urlMonitoringRefreshInterval_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int UrlMonitoringRefreshInterval {
    get { return urlMonitoringRefreshInterval_; }
    set {
      urlMonitoringRefreshInterval_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningReportOnOpen" field.</summary>
  public const int FileScanningReportOnOpenFieldNumber = 4;
  /// <summary>
  /// False is the default and is never serialized, so a receiver sees an unset flag and an explicit
  /// false the same way; this holds for every bool field here.
  /// </summary>
  private bool fileScanningReportOnOpen_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool FileScanningReportOnOpen {
    get { return fileScanningReportOnOpen_; }
    set {
      fileScanningReportOnOpen_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningReportOnWrite" field.</summary>
  public const int FileScanningReportOnWriteFieldNumber = 5;
  private bool fileScanningReportOnWrite_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool FileScanningReportOnWrite {
    get { return fileScanningReportOnWrite_; }
    set {
      fileScanningReportOnWrite_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningReportADS" field.</summary>
  public const int FileScanningReportAdsFieldNumber = 6;
  private bool fileScanningReportAds_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool FileScanningReportAds {
    get { return fileScanningReportAds_; }
    set {
      fileScanningReportAds_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningBrowsersOnly" field.</summary>
  public const int FileScanningBrowsersOnlyFieldNumber = 7;
  private bool fileScanningBrowsersOnly_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool FileScanningBrowsersOnly {
    get { return fileScanningBrowsersOnly_; }
    set {
      fileScanningBrowsersOnly_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningMonitorExtensions" field.</summary>
  public const int FileScanningMonitorExtensionsFieldNumber = 8;
  private string fileScanningMonitorExtensions_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string FileScanningMonitorExtensions {
    get { return fileScanningMonitorExtensions_; }
    set {
      fileScanningMonitorExtensions_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "FileScanningTimeout" field.</summary>
  public const int FileScanningTimeoutFieldNumber = 9;
  private int fileScanningTimeout_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int FileScanningTimeout {
    get { return fileScanningTimeout_; }
    set {
      fileScanningTimeout_ = value;
    }
  }

  /// <summary>Field number for the "FileScanningNetworkTimeout" field.</summary>
  public const int FileScanningNetworkTimeoutFieldNumber = 10;
  private int fileScanningNetworkTimeout_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int FileScanningNetworkTimeout {
    get { return fileScanningNetworkTimeout_; }
    set {
      fileScanningNetworkTimeout_ = value;
    }
  }

  /// <summary>Field number for the "ClientVersion" field.</summary>
  public const int ClientVersionFieldNumber = 11;
  private string clientVersion_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string ClientVersion {
    get { return clientVersion_; }
    set {
      clientVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "ClientName" field.</summary>
  public const int ClientNameFieldNumber = 12;
  private string clientName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string ClientName {
    get { return clientName_; }
    set {
      clientName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "IsProd" field.</summary>
  public const int IsProdFieldNumber = 13;
  private bool isProd_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool IsProd {
    get { return isProd_; }
    set {
      isProd_ = value;
    }
  }

  /// <summary>Field number for the "AnalyticsDatabasePath" field.</summary>
  public const int AnalyticsDatabasePathFieldNumber = 14;
  private string analyticsDatabasePath_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string AnalyticsDatabasePath {
    get { return analyticsDatabasePath_; }
    set {
      analyticsDatabasePath_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "CurrentSystemUser" field.</summary>
  public const int CurrentSystemUserFieldNumber = 15;
  private string currentSystemUser_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string CurrentSystemUser {
    get { return currentSystemUser_; }
    set {
      currentSystemUser_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "FullLoggingForLibsEnabled" field.</summary>
  public const int FullLoggingForLibsEnabledFieldNumber = 16;
  /// <summary>
  /// Field number 16 is the first that needs a two-byte tag; see the write, size and parse code
  /// below.
  /// </summary>
  private bool fullLoggingForLibsEnabled_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool FullLoggingForLibsEnabled {
    get { return fullLoggingForLibsEnabled_; }
    set {
      fullLoggingForLibsEnabled_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    // The as-cast yields null for any other type, and the typed overload turns null into false.
    return Equals(other as ThreatProtectionSettingsRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(ThreatProtectionSettingsRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    // The same instance returns true before the sixteen field comparisons run.
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // String == compares ordinally and case-sensitively, so two paths that differ only in letter
    // case are unequal.
    if (ThreatProtectionFolderPath != other.ThreatProtectionFolderPath) return false;
    if (UrlMonitoringEndpoint != other.UrlMonitoringEndpoint) return false;
    if (UrlMonitoringRefreshInterval != other.UrlMonitoringRefreshInterval) return false;
    if (FileScanningReportOnOpen != other.FileScanningReportOnOpen) return false;
    if (FileScanningReportOnWrite != other.FileScanningReportOnWrite) return false;
    if (FileScanningReportAds != other.FileScanningReportAds) return false;
    if (FileScanningBrowsersOnly != other.FileScanningBrowsersOnly) return false;
    if (FileScanningMonitorExtensions != other.FileScanningMonitorExtensions) return false;
    if (FileScanningTimeout != other.FileScanningTimeout) return false;
    if (FileScanningNetworkTimeout != other.FileScanningNetworkTimeout) return false;
    if (ClientVersion != other.ClientVersion) return false;
    if (ClientName != other.ClientName) return false;
    if (IsProd != other.IsProd) return false;
    if (AnalyticsDatabasePath != other.AnalyticsDatabasePath) return false;
    if (CurrentSystemUser != other.CurrentSystemUser) return false;
    if (FullLoggingForLibsEnabled != other.FullLoggingForLibsEnabled) return false;
    // Unknown fields take part in equality: two messages with identical known fields but different
    // unrecognized data are unequal. The static Equals also returns true when both sets are null.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // Starts at 1 and XORs in the hash of each non-default field, skipping defaults just as
    // serialization does, so equal messages hash alike. Values can cancel out: if
    // FileScanningReportOnOpen and FileScanningReportOnWrite are both true, each adds
    // true.GetHashCode() = 1, and 1 ^ 1 ^ 1 = 1, the same result as both false. Equals therefore
    // has the final say.
    int hash = 1;
    if (ThreatProtectionFolderPath.Length != 0) hash ^= ThreatProtectionFolderPath.GetHashCode();
    if (UrlMonitoringEndpoint.Length != 0) hash ^= UrlMonitoringEndpoint.GetHashCode();
    if (UrlMonitoringRefreshInterval != 0) hash ^= UrlMonitoringRefreshInterval.GetHashCode();
    if (FileScanningReportOnOpen != false) hash ^= FileScanningReportOnOpen.GetHashCode();
    if (FileScanningReportOnWrite != false) hash ^= FileScanningReportOnWrite.GetHashCode();
    if (FileScanningReportAds != false) hash ^= FileScanningReportAds.GetHashCode();
    if (FileScanningBrowsersOnly != false) hash ^= FileScanningBrowsersOnly.GetHashCode();
    if (FileScanningMonitorExtensions.Length != 0) hash ^= FileScanningMonitorExtensions.GetHashCode();
    if (FileScanningTimeout != 0) hash ^= FileScanningTimeout.GetHashCode();
    if (FileScanningNetworkTimeout != 0) hash ^= FileScanningNetworkTimeout.GetHashCode();
    if (ClientVersion.Length != 0) hash ^= ClientVersion.GetHashCode();
    if (ClientName.Length != 0) hash ^= ClientName.GetHashCode();
    if (IsProd != false) hash ^= IsProd.GetHashCode();
    if (AnalyticsDatabasePath.Length != 0) hash ^= AnalyticsDatabasePath.GetHashCode();
    if (CurrentSystemUser.Length != 0) hash ^= CurrentSystemUser.GetHashCode();
    if (FullLoggingForLibsEnabled != false) hash ^= FullLoggingForLibsEnabled.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    // Renders the message as JSON through JsonFormatter, which takes the field names from
    // Descriptor.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    // Hands off to the buffer-based writer, which ends up in InternalWriteTo. The library sizes
    // buffers and length prefixes from CalculateSize, so the two must agree byte for byte.
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in field-number order, each only when non-default. A raw tag is (field
    // number << 3) | wire type: field 1 as a length-delimited string gives (1 << 3) | 2 = 10.
    if (ThreatProtectionFolderPath.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(ThreatProtectionFolderPath);
    }
    if (UrlMonitoringEndpoint.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(UrlMonitoringEndpoint);
    }
    if (UrlMonitoringRefreshInterval != 0) {
      // Varint fields use wire type 0, so field 3 gives (3 << 3) | 0 = 24; the bool fields follow
      // the same rule, for example field 4 gives 32.
      output.WriteRawTag(24);
      output.WriteInt32(UrlMonitoringRefreshInterval);
    }
    if (FileScanningReportOnOpen != false) {
      output.WriteRawTag(32);
      output.WriteBool(FileScanningReportOnOpen);
    }
    if (FileScanningReportOnWrite != false) {
      output.WriteRawTag(40);
      output.WriteBool(FileScanningReportOnWrite);
    }
    if (FileScanningReportAds != false) {
      output.WriteRawTag(48);
      output.WriteBool(FileScanningReportAds);
    }
    if (FileScanningBrowsersOnly != false) {
      output.WriteRawTag(56);
      output.WriteBool(FileScanningBrowsersOnly);
    }
    if (FileScanningMonitorExtensions.Length != 0) {
      output.WriteRawTag(66);
      output.WriteString(FileScanningMonitorExtensions);
    }
    if (FileScanningTimeout != 0) {
      output.WriteRawTag(72);
      output.WriteInt32(FileScanningTimeout);
    }
    if (FileScanningNetworkTimeout != 0) {
      output.WriteRawTag(80);
      output.WriteInt32(FileScanningNetworkTimeout);
    }
    if (ClientVersion.Length != 0) {
      output.WriteRawTag(90);
      output.WriteString(ClientVersion);
    }
    if (ClientName.Length != 0) {
      output.WriteRawTag(98);
      output.WriteString(ClientName);
    }
    if (IsProd != false) {
      output.WriteRawTag(104);
      output.WriteBool(IsProd);
    }
    if (AnalyticsDatabasePath.Length != 0) {
      output.WriteRawTag(114);
      output.WriteString(AnalyticsDatabasePath);
    }
    if (CurrentSystemUser.Length != 0) {
      output.WriteRawTag(122);
      output.WriteString(CurrentSystemUser);
    }
    if (FullLoggingForLibsEnabled != false) {
      // Field 16 gives (16 << 3) | 0 = 128, which doesn't fit in one varint byte. It is written as
      // two bytes: the low seven bits (0) with the continuation bit set, giving 128, then 128 >> 7
      // = 1.
      output.WriteRawTag(128, 1);
      output.WriteBool(FullLoggingForLibsEnabled);
    }
    if (_unknownFields != null) {
      // Unrecognized fields from an earlier parse are written after the known ones, so data this
      // type doesn't know survives a parse-and-write round trip.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    // Each present field costs its tag bytes plus its payload, mirroring InternalWriteTo exactly.
    // For example, a refresh interval of 300 is the two-byte varint 0xAC 0x02, so that field adds
    // 1 + 2 = 3 bytes.
    int size = 0;
    if (ThreatProtectionFolderPath.Length != 0) {
      // ComputeStringSize counts the length prefix plus the UTF-8 bytes, so a three-character
      // ASCII string adds 1 tag + 1 length + 3 = 5 bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ThreatProtectionFolderPath);
    }
    if (UrlMonitoringEndpoint.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UrlMonitoringEndpoint);
    }
    if (UrlMonitoringRefreshInterval != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(UrlMonitoringRefreshInterval);
    }
    if (FileScanningReportOnOpen != false) {
      // A bool costs a one-byte tag plus a one-byte varint.
      size += 1 + 1;
    }
    if (FileScanningReportOnWrite != false) {
      size += 1 + 1;
    }
    if (FileScanningReportAds != false) {
      size += 1 + 1;
    }
    if (FileScanningBrowsersOnly != false) {
      size += 1 + 1;
    }
    if (FileScanningMonitorExtensions.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(FileScanningMonitorExtensions);
    }
    if (FileScanningTimeout != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(FileScanningTimeout);
    }
    if (FileScanningNetworkTimeout != 0) {
      size += 1 + pb::CodedOutputStream.ComputeInt32Size(FileScanningNetworkTimeout);
    }
    if (ClientVersion.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientVersion);
    }
    if (ClientName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ClientName);
    }
    if (IsProd != false) {
      size += 1 + 1;
    }
    if (AnalyticsDatabasePath.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(AnalyticsDatabasePath);
    }
    if (CurrentSystemUser.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(CurrentSystemUser);
    }
    if (FullLoggingForLibsEnabled != false) {
      // Two bytes for the field-16 tag (written as 128, 1) plus one byte for the bool value.
      size += 2 + 1;
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// A null argument is ignored. Only non-default values overwrite this message's fields, so a
  /// merge can set a string or flag but never clear it back to empty, 0 or false. For example,
  /// merging a message whose IsProd is false leaves a true IsProd unchanged.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(ThreatProtectionSettingsRequest other) {
    if (other == null) {
      return;
    }
    if (other.ThreatProtectionFolderPath.Length != 0) {
      ThreatProtectionFolderPath = other.ThreatProtectionFolderPath;
    }
    if (other.UrlMonitoringEndpoint.Length != 0) {
      UrlMonitoringEndpoint = other.UrlMonitoringEndpoint;
    }
    if (other.UrlMonitoringRefreshInterval != 0) {
      UrlMonitoringRefreshInterval = other.UrlMonitoringRefreshInterval;
    }
    if (other.FileScanningReportOnOpen != false) {
      FileScanningReportOnOpen = other.FileScanningReportOnOpen;
    }
    if (other.FileScanningReportOnWrite != false) {
      FileScanningReportOnWrite = other.FileScanningReportOnWrite;
    }
    if (other.FileScanningReportAds != false) {
      FileScanningReportAds = other.FileScanningReportAds;
    }
    if (other.FileScanningBrowsersOnly != false) {
      FileScanningBrowsersOnly = other.FileScanningBrowsersOnly;
    }
    if (other.FileScanningMonitorExtensions.Length != 0) {
      FileScanningMonitorExtensions = other.FileScanningMonitorExtensions;
    }
    if (other.FileScanningTimeout != 0) {
      FileScanningTimeout = other.FileScanningTimeout;
    }
    if (other.FileScanningNetworkTimeout != 0) {
      FileScanningNetworkTimeout = other.FileScanningNetworkTimeout;
    }
    if (other.ClientVersion.Length != 0) {
      ClientVersion = other.ClientVersion;
    }
    if (other.ClientName.Length != 0) {
      ClientName = other.ClientName;
    }
    if (other.IsProd != false) {
      IsProd = other.IsProd;
    }
    if (other.AnalyticsDatabasePath.Length != 0) {
      AnalyticsDatabasePath = other.AnalyticsDatabasePath;
    }
    if (other.CurrentSystemUser.Length != 0) {
      CurrentSystemUser = other.CurrentSystemUser;
    }
    if (other.FullLoggingForLibsEnabled != false) {
      FullLoggingForLibsEnabled = other.FullLoggingForLibsEnabled;
    }
    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    // Reads through the buffer-based parser into InternalMergeFrom. Values found in the stream
    // overwrite the current ones, and fields absent from the stream keep their values.
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
    // loop. The case labels are the same raw tags the writer emits, and if a tag appears twice,
    // the last value read wins.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not listed goes to the unknown set instead of failing. This includes a known
          // field number arriving with another wire type, such as field 1 as a varint (tag 8).
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          ThreatProtectionFolderPath = input.ReadString();
          break;
        }
        case 18: {
          UrlMonitoringEndpoint = input.ReadString();
          break;
        }
        case 24: {
          UrlMonitoringRefreshInterval = input.ReadInt32();
          break;
        }
        case 32: {
          FileScanningReportOnOpen = input.ReadBool();
          break;
        }
        case 40: {
          FileScanningReportOnWrite = input.ReadBool();
          break;
        }
        case 48: {
          FileScanningReportAds = input.ReadBool();
          break;
        }
        case 56: {
          FileScanningBrowsersOnly = input.ReadBool();
          break;
        }
        case 66: {
          FileScanningMonitorExtensions = input.ReadString();
          break;
        }
        case 72: {
          FileScanningTimeout = input.ReadInt32();
          break;
        }
        case 80: {
          FileScanningNetworkTimeout = input.ReadInt32();
          break;
        }
        case 90: {
          ClientVersion = input.ReadString();
          break;
        }
        case 98: {
          ClientName = input.ReadString();
          break;
        }
        case 104: {
          IsProd = input.ReadBool();
          break;
        }
        case 114: {
          AnalyticsDatabasePath = input.ReadString();
          break;
        }
        case 122: {
          CurrentSystemUser = input.ReadString();
          break;
        }
        case 128: {
          // The two-byte tag 128, 1 decodes to the single value 128, so one case label covers
          // field 16.
          FullLoggingForLibsEnabled = input.ReadBool();
          break;
        }
      }
    }
  }

}

/// <summary>
/// Carries two proto3 strings, fields 1 and 2. It uses the same write, size, merge and parse scheme
/// as the settings message, with empty strings left off the wire.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public sealed class FirefoxForUserShouldBeClosedRequest : pb::IMessage<FirefoxForUserShouldBeClosedRequest>, pb::IBufferMessage {
  private static readonly pb::MessageParser<FirefoxForUserShouldBeClosedRequest> _parser = new pb::MessageParser<FirefoxForUserShouldBeClosedRequest>(() => new FirefoxForUserShouldBeClosedRequest());
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pb::MessageParser<FirefoxForUserShouldBeClosedRequest> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // Index 3 in the file descriptor's message list; like the index above, it depends on
    // declaration order.
    get { return global::gRPCContracts.SettingsContractReflection.Descriptor.MessageTypes[3]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FirefoxForUserShouldBeClosedRequest() {
  }

  /// <summary>
  /// Copies the two string references and clones the unknown set, so merges into the copy don't
  /// reach the original.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FirefoxForUserShouldBeClosedRequest(FirefoxForUserShouldBeClosedRequest other) : this() {
    userName_ = other.userName_;
    domainName_ = other.domainName_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public FirefoxForUserShouldBeClosedRequest Clone() {
    return new FirefoxForUserShouldBeClosedRequest(this);
  }

  /// <summary>Field number for the "userName" field.</summary>
  public const int UserNameFieldNumber = 1;
  /// <summary>
  /// Empty by default, and the setter rejects null, so the Length checks below never see null.
  /// </summary>
  private string userName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string UserName {
    get { return userName_; }
    set {
      userName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "domainName" field.</summary>
  public const int DomainNameFieldNumber = 2;
  private string domainName_ = "";
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public string DomainName {
    get { return domainName_; }
    set {
      domainName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override bool Equals(object other) {
    return Equals(other as FirefoxForUserShouldBeClosedRequest);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public bool Equals(FirefoxForUserShouldBeClosedRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Both names are compared ordinally and case-sensitively, then the unknown fields are
    // compared.
    if (UserName != other.UserName) return false;
    if (DomainName != other.DomainName) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override int GetHashCode() {
    // XORs the hashes of non-empty names into a starting value of 1. With both names empty and no
    // unknown fields, the hash is exactly 1.
    int hash = 1;
    if (UserName.Length != 0) hash ^= UserName.GetHashCode();
    if (DomainName.Length != 0) hash ^= DomainName.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tags 10 and 18 are fields 1 and 2 with wire type 2 (length-delimited): (1 << 3) | 2 and (2
    // << 3) | 2.
    if (UserName.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(UserName);
    }
    if (DomainName.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(DomainName);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public int CalculateSize() {
    int size = 0;
    // A name of n UTF-8 bytes, where n is under 128, costs 1 tag byte, 1 length byte and n bytes.
    if (UserName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(UserName);
    }
    if (DomainName.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(DomainName);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Ignores null. Non-empty names from the other message overwrite these, and empty ones leave the
  /// current values in place.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(FirefoxForUserShouldBeClosedRequest other) {
    if (other == null) {
      return;
    }
    if (other.UserName.Length != 0) {
      UserName = other.UserName;
    }
    if (other.DomainName.Length != 0) {
      DomainName = other.DomainName;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // The loop ends when ReadTag returns 0. Tags other than 10 and 18 go to the unknown set, and a
    // repeated tag keeps the last name read.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          UserName = input.ReadString();
          break;
        }
        case 18: {
          DomainName = input.ReadString();
          break;
        }
      }
    }
  }

}

#endregion
}

#endregion Designer generated code
