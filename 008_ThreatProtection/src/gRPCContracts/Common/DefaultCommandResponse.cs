/*
 * Implements a protobuf message that carries a success flag as field 1 and an error string as
 * field 2, with binary writing, parsing, merging, cloning and equality. Writing goes from WriteTo
 * into InternalWriteTo, which leaves out fields holding their defaults (false, empty string).
 * CalculateSize has to count exactly the bytes that InternalWriteTo emits. Parsing goes through
 * Parser or MergeFrom into InternalMergeFrom, which reads tags until the input ends. Fields this
 * type does not recognize are kept in _unknownFields, so a message that is read and then written
 * again still carries them.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Reflection;

namespace gRPCContracts.Common;

public sealed class DefaultCommandResponse : IMessage<DefaultCommandResponse>, IEquatable<DefaultCommandResponse>, IDeepCloneable<DefaultCommandResponse>, IBufferMessage
{
	public const int IsSuccessFieldNumber = 1;
	public const int ErrorFieldNumber = 2;

	private static readonly MessageParser<DefaultCommandResponse> _parser = new MessageParser<DefaultCommandResponse>(() => new DefaultCommandResponse());

	private UnknownFieldSet _unknownFields;
	private bool isSuccess_;
	/// <summary>
	/// Starts as an empty string rather than null, because hashing, sizing and writing all read its
	/// Length.
	/// </summary>
	private string error_ = "";

	[DebuggerNonUserCode]
	public static MessageParser<DefaultCommandResponse> Parser => _parser;

	[DebuggerNonUserCode]
	public static MessageDescriptor Descriptor => CommonReflection.Descriptor.MessageTypes[0];

	[DebuggerNonUserCode]
	MessageDescriptor IMessage.Descriptor => Descriptor;

	[DebuggerNonUserCode]
	public DefaultCommandResponse()
	{
	}

	[DebuggerNonUserCode]
	public DefaultCommandResponse(DefaultCommandResponse other) : this()
	{
		isSuccess_ = other.isSuccess_;
		error_ = other.error_;
		// Copies the unknown fields too, so the clone carries them the same way the source does.
		_unknownFields = UnknownFieldSet.Clone(other._unknownFields);
	}

	[DebuggerNonUserCode]
	public DefaultCommandResponse Clone() => new DefaultCommandResponse(this);

	[DebuggerNonUserCode]
	public bool IsSuccess
	{
		get => isSuccess_;
		set => isSuccess_ = value;
	}

	[DebuggerNonUserCode]
	public string Error
	{
		get => error_;
		// Rejects null, which keeps the Length checks elsewhere from failing.
		set => error_ = ProtoPreconditions.CheckNotNull(value, "value");
	}

	[DebuggerNonUserCode]
	public override bool Equals(object other) => Equals(other as DefaultCommandResponse);

	[DebuggerNonUserCode]
	public bool Equals(DefaultCommandResponse other)
	{
		if (other is null)
			return false;
		if (ReferenceEquals(other, this))
			return true;
		return IsSuccess == other.IsSuccess
			&& Error == other.Error
			&& Equals(_unknownFields, other._unknownFields);
	}

	[DebuggerNonUserCode]
	public override int GetHashCode()
	{
		int hash = 1;
		if (IsSuccess)
			hash ^= IsSuccess.GetHashCode();
		if (Error.Length != 0)
			hash ^= Error.GetHashCode();
		if (_unknownFields != null)
			hash ^= _unknownFields.GetHashCode();
		return hash;
	}

	[DebuggerNonUserCode]
	public override string ToString() => JsonFormatter.ToDiagnosticString(this);

	[DebuggerNonUserCode]
	public void WriteTo(CodedOutputStream output) => output.WriteRawMessage(this);

	[DebuggerNonUserCode]
	void IBufferMessage.InternalWriteTo(ref WriteContext output)
	{
		if (IsSuccess)
		{
			// Tag 8 is field 1 with varint wire type: (1 << 3) | 0.
			output.WriteRawTag(8);
			output.WriteBool(IsSuccess);
		}
		if (Error.Length != 0)
		{
			// Tag 18 is field 2 with length-delimited wire type: (2 << 3) | 2.
			output.WriteRawTag(18);
			output.WriteString(Error);
		}
		_unknownFields?.WriteTo(ref output);
	}

	[DebuggerNonUserCode]
	public int CalculateSize()
	{
		int size = 0;
		// One tag byte plus one byte for the encoded true value.
		if (IsSuccess)
			size += 2;
		if (Error.Length != 0)
			size += 1 + CodedOutputStream.ComputeStringSize(Error);
		if (_unknownFields != null)
			size += _unknownFields.CalculateSize();
		return size;
	}

	[DebuggerNonUserCode]
	public void MergeFrom(DefaultCommandResponse other)
	{
		if (other == null)
			return;
		// Only non-default values overwrite, so merging in a message whose flag is false leaves
		// this flag unchanged.
		if (other.IsSuccess)
			IsSuccess = other.IsSuccess;
		if (other.Error.Length != 0)
			Error = other.Error;
		_unknownFields = UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
	}

	[DebuggerNonUserCode]
	public void MergeFrom(CodedInputStream input) => input.ReadRawMessage(this);

	[DebuggerNonUserCode]
	void IBufferMessage.InternalMergeFrom(ref ParseContext input)
	{
		uint tag;
		// A zero tag means the input has ended.
		while ((tag = input.ReadTag()) != 0)
		{
			switch (tag)
			{
				case 8:
					IsSuccess = input.ReadBool();
					break;
				case 18:
					Error = input.ReadString();
					break;
				default:
					// Keeps unrecognized fields so InternalWriteTo can emit them again.
					_unknownFields = UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
					break;
			}
		}
	}
}
