namespace System.Runtime.CompilerServices
{
  /// <summary>
  /// It is used by the C# compiler to determine nullable reference types annotations for the body of the method.
  /// <see cref="!:https://learn.microsoft.com/en-us/dotnet/standard/attributes/nullablereferencetypes#nullablecontextattribute-"/>
  /// </summary>
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property)]
  internal sealed class NullableContextAttribute : Attribute
  {
    /// <summary>
    /// Default nullability for members that carry no NullableAttribute of their own.
    /// </summary>
    public readonly byte Flag;

    public NullableContextAttribute(byte a) => this.Flag = a;
  }
}
