/*
 * Holds a service's capability report as a proto3 message: a version string and four yes/no update
 * flags. The message can be copied, compared, sized, written to and read from the protobuf wire
 * format. Reads and writes enter through the public MergeFrom and WriteTo, which pass the work to
 * InternalMergeFrom and InternalWriteTo. CalculateSize must agree byte for byte with what
 * InternalWriteTo emits. Fields left at their defaults, an empty string or false, are never
 * written, so they read back as defaults, while unrecognized tags are kept in _unknownFields and
 * written out again.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Melranex.Communication.Grpc {

  public sealed class ServiceCapabilitiesResponse : pb::IMessage<ServiceCapabilitiesResponse>, global::System.IEquatable<ServiceCapabilitiesResponse>, pb::IDeepCloneable<ServiceCapabilitiesResponse>, pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory supplies an empty instance for each parse; the input is then
    /// merged into it, so any field absent from the input keeps its default.
    /// </summary>
    private static readonly pb::MessageParser<ServiceCapabilitiesResponse> _parser = new pb::MessageParser<ServiceCapabilitiesResponse>(() => new ServiceCapabilitiesResponse());
    /// <summary>
    /// Stays null until a tag outside the five known fields is read or merged in; each use either
    /// checks for null or goes through helpers that accept null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<ServiceCapabilitiesResponse> Parser { get { return _parser; } }

    /// <summary>
    /// Each field number, shifted left three bits and combined with its wire type, gives the tag
    /// value used in InternalWriteTo and InternalMergeFrom.
    /// </summary>
    public const int VersionFieldNumber = 1;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Takes the first message type of the file descriptor, so this index must match the
      // message's position in that file's message list.
      get { return global::Melranex.Communication.Grpc.UpdaterServiceReflection.Descriptor.MessageTypes[0]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }
    /// <summary>
    /// Starts as an empty string rather than null, so the Version.Length checks elsewhere never
    /// meet null; the setter keeps it that way.
    /// </summary>
    private string version_ = "";

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ServiceCapabilitiesResponse() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ServiceCapabilitiesResponse(ServiceCapabilitiesResponse other) : this() {
      version_ = other.version_;
      interactiveUpdate_ = other.interactiveUpdate_;
      backgroundUpdate_ = other.backgroundUpdate_;
      silentUpdate_ = other.silentUpdate_;
      postponeTillReboot_ = other.postponeTillReboot_;
      // Strings are immutable and the flags are values, so only the unknown-field set needs its
      // own copy; cloning it keeps a later merge into one message from showing up in the other.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public ServiceCapabilitiesResponse Clone() {
      return new ServiceCapabilitiesResponse(this);
    }

    public const int InteractiveUpdateFieldNumber = 2;
    private bool interactiveUpdate_;

    public const int BackgroundUpdateFieldNumber = 3;
    private bool backgroundUpdate_;

    public const int SilentUpdateFieldNumber = 4;
    private bool silentUpdate_;

    public const int PostponeTillRebootFieldNumber = 5;
    private bool postponeTillReboot_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string Version {
      get { return version_; }
      set {
        // Rejects null with an ArgumentNullException; to clear the field, assign an empty string,
        // which is then left off the wire.
        version_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool InteractiveUpdate {
      get { return interactiveUpdate_; }
      set {
        interactiveUpdate_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool BackgroundUpdate {
      get { return backgroundUpdate_; }
      set {
        backgroundUpdate_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool SilentUpdate {
      get { return silentUpdate_; }
      set {
        silentUpdate_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool PostponeTillReboot {
      get { return postponeTillReboot_; }
      set {
        postponeTillReboot_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // A null or an object of another type becomes null after the cast and so compares unequal.
      return Equals(other as ServiceCapabilitiesResponse);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(ServiceCapabilitiesResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares by value, field by field and then the kept unknown fields, so two messages parsed
      // from the same bytes compare equal.
      if (Version != other.Version) return false;
      if (InteractiveUpdate != other.InteractiveUpdate) return false;
      if (BackgroundUpdate != other.BackgroundUpdate) return false;
      if (SilentUpdate != other.SilentUpdate) return false;
      if (PostponeTillReboot != other.PostponeTillReboot) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and mixes in only fields that differ from their default, so messages that
      // Equals calls equal also hash alike.
      int hash = 1;
      if (Version.Length != 0) hash ^= Version.GetHashCode();
      if (InteractiveUpdate != false) hash ^= InteractiveUpdate.GetHashCode();
      if (BackgroundUpdate != false) hash ^= BackgroundUpdate.GetHashCode();
      if (SilentUpdate != false) hash ^= SilentUpdate.GetHashCode();
      if (PostponeTillReboot != false) hash ^= PostponeTillReboot.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Renders the message as JSON for logs and debugging, not for the wire.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // The library routes this back into InternalWriteTo through a write context over the stream.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Version.Length != 0) {
        // Tag 10 is field 1 with wire type 2, length-delimited: (1 << 3) | 2; a length prefix and
        // the UTF-8 bytes follow.
        output.WriteRawTag(10);
        output.WriteString(Version);
      }
      if (InteractiveUpdate != false) {
        // Tags 16, 24, 32 and 40 are fields 2 to 5 with wire type 0, a varint, which for true is
        // the single byte 1.
        output.WriteRawTag(16);
        output.WriteBool(InteractiveUpdate);
      }
      if (BackgroundUpdate != false) {
        output.WriteRawTag(24);
        output.WriteBool(BackgroundUpdate);
      }
      if (SilentUpdate != false) {
        output.WriteRawTag(32);
        output.WriteBool(SilentUpdate);
      }
      if (PostponeTillReboot != false) {
        output.WriteRawTag(40);
        output.WriteBool(PostponeTillReboot);
      }
      // Unknown fields come last, after the known ones, in the order they were read.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Must mirror InternalWriteTo exactly. Example: Version "1.2" with only SilentUpdate true
      // gives 1 + (1 + 3) + (1 + 1) = 7 bytes, and a message with every field at its default gives
      // 0.
      int size = 0;
      if (Version.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Version);
      }
      if (InteractiveUpdate != false) {
        // One tag byte plus one byte for the value true; false is never written, so it never adds
        // to the size.
        size += 1 + 1;
      }
      if (BackgroundUpdate != false) {
        size += 1 + 1;
      }
      if (SilentUpdate != false) {
        size += 1 + 1;
      }
      if (PostponeTillReboot != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(ServiceCapabilitiesResponse other) {
      // A null source is a no-op rather than an error.
      if (other == null) {
        return;
      }
      // Only non-default values overwrite, so a merge cannot reset a flag to false or Version to
      // empty; a true InteractiveUpdate here stays true when the source holds false.
      if (other.Version.Length != 0) {
        Version = other.Version;
      }
      if (other.InteractiveUpdate != false) {
        InteractiveUpdate = other.InteractiveUpdate;
      }
      if (other.BackgroundUpdate != false) {
        BackgroundUpdate = other.BackgroundUpdate;
      }
      if (other.SilentUpdate != false) {
        SilentUpdate = other.SilentUpdate;
      }
      if (other.PostponeTillReboot != false) {
        PostponeTillReboot = other.PostponeTillReboot;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // Delegates to InternalMergeFrom through a parse context; existing values stay unless the
      // input carries that field.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute, global::System.Runtime.CompilerServices.CompilerGeneratedAttribute, global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; a field that appears more
      // than once ends with the last value read.
      while ((tag = input.ReadTag()) != 0) {
      switch(tag) {
          default:
            // Any other tag is kept as an unknown field instead of being dropped, so it survives a
            // later write; this includes a known field number sent with an unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            Version = input.ReadString();
            break;
          }
          case 16: {
            InteractiveUpdate = input.ReadBool();
            break;
          }
          case 24: {
            BackgroundUpdate = input.ReadBool();
            break;
          }
          case 32: {
            SilentUpdate = input.ReadBool();
            break;
          }
          case 40: {
            PostponeTillReboot = input.ReadBool();
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
