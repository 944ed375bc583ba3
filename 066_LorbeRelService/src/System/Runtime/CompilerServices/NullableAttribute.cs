namespace System.Runtime.CompilerServices
{
  /// <summary>
  /// Primarily used by the C# compiler to indicate use of nullable reference types. It can be used to decorate class method arguments to indicate if the reference type can be assigned null value. By default all reference type will be set to NotAllowed (null) for class level default.
  /// <see cref="!:https://learn.microsoft.com/en-us/dotnet/standard/attributes/nullablereferencetypes#nullableattribute-"/>
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
  internal sealed class NullableAttribute : Attribute
  {
    /// <summary>
    /// One byte per annotated type position.
    /// </summary>
    public readonly byte[] NullableFlags;

    /// <summary>
    /// A single flag applies to the whole type.
    /// </summary>
    public NullableAttribute(byte a) => this.NullableFlags = new byte[1]
    {
      a
    };

    /// <summary>
    /// Takes the full flag array as given.
    /// </summary>
    public NullableAttribute(byte[] a) => this.NullableFlags = a;
  }
}
