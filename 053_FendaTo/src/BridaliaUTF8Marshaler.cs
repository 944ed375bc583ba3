using System;
using System.Runtime.InteropServices;

/// <summary>
/// Marshals one string as zero-terminated UTF-8, for the native library's callbacks.
/// </summary>
public class BridaliaUTF8Marshaler : ICustomMarshaler
{
    static BridaliaUTF8Marshaler static_instance;

    public IntPtr MarshalManagedToNative(object managedObj)
    {
        if (managedObj == null)
        {
            return IntPtr.Zero;
        }

        if (!(managedObj is String))
            throw new MarshalDirectiveException("UTF8Marshaler must be used on a string.");

        return Marshal.StringToCoTaskMemUTF8((string)managedObj);
    }

    public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        return Marshal.PtrToStringUTF8(pNativeData);
    }

    /// <summary>
    /// The callbacks' strings belong to the native side, which frees them itself.
    /// </summary>
    public void CleanUpNativeData(IntPtr pNativeData)
    {
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public int GetNativeDataSize()
    {
        return -1;
    }

    public static ICustomMarshaler GetInstance(string cookie)
    {
        return static_instance ??= new BridaliaUTF8Marshaler();
    }
}
