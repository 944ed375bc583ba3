/*
 * Sends a managed string to native code as a NUL-terminated UTF-8 buffer in unmanaged memory, and
 * turns a native NUL-terminated UTF-8 buffer back into a List<string> by splitting it on newline
 * bytes. CleanUpNativeData releases the buffer with FreeHGlobal. GetInstance hands out one shared
 * instance.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections.Generic;

public class BridaliaStringArrayMarshaler : ICustomMarshaler
{
    static BridaliaStringArrayMarshaler static_instance;

    public IntPtr MarshalManagedToNative(object managedObj)
    {
        if (managedObj == null)
        {
            return IntPtr.Zero;
        }

        if (!(managedObj is String))
            throw new MarshalDirectiveException("StringArrayMarshaler must be used on a string.");

        byte[] data = System.Text.Encoding.UTF8.GetBytes((string)managedObj);
        // One extra byte holds the NUL terminator written after the copied bytes.
        IntPtr ptr = Marshal.AllocHGlobal(data.Length + 1);
        Marshal.Copy(data, 0, ptr, data.Length);
        Marshal.WriteByte(ptr + data.Length, 0);
        return ptr;
    }

    unsafe public object MarshalNativeToManaged(IntPtr pNativeData)
    {
        byte* walk = (byte*)pNativeData;
        byte* strBegin = (byte*)pNativeData;
        List<String> stringList = new List<string>();
        bool hasValue = false;

        // Each newline ends a segment. For example, "a\nb" gives ["a","b"] and "a\n" gives
        // ["a",""].
        while (*walk != 0)
        {
            hasValue = true;
            if (*walk == '\n')
            {
                int len = (int)(walk - strBegin);
                byte[] data = new byte[len];
                System.Runtime.InteropServices.Marshal.Copy((IntPtr)strBegin, data, 0, len);
                String str = System.Text.Encoding.UTF8.GetString(data);
                stringList.Add(str);
                strBegin = walk + 1;
            }
            walk++;
        }
        // hasValue is true only when at least one byte was read, so an empty buffer returns an
        // empty list. Otherwise the last segment, which may be empty, is added here.
        if (hasValue)
        {
            int len = (int)(walk - strBegin);
            byte[] data = new byte[len];
            System.Runtime.InteropServices.Marshal.Copy((IntPtr)strBegin, data, 0, len);
            String str = System.Text.Encoding.UTF8.GetString(data);
            stringList.Add(str);
        }
        
        return stringList;
    }

    public void CleanUpNativeData(IntPtr pNativeData)
    {
        Marshal.FreeHGlobal(pNativeData);
    }

    public void CleanUpManagedData(object managedObj)
    {
    }

    public int GetNativeDataSize()
    {
        return -1;
    }

    unsafe public static ICustomMarshaler GetInstance(string cookie)
    {
        if (static_instance == null)
        {
            // The cookie is ignored, so every caller shares this one instance.
            return static_instance = new BridaliaStringArrayMarshaler();
        }
        return static_instance;
    }
}
