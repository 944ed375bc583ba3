/*
 * Throws NetworkException with the given message for any HRESULT except S_OK, S_FALSE included.
 */
namespace Liberation.Network.COM
{
  internal static class HRESULTExtensions
  {
    public static void Ok(this HRESULT hr, string error = "")
    {
      if ((int)hr != (int)HRESULT.S_OK)
        throw new NetworkException(error);
    }
  }
}
