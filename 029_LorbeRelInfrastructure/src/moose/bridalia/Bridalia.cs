namespace moose.bridalia;

/// <summary>
/// Entry points of the analytics library that take the app's own naming; each forwards to the
/// native binding and returns its status code.
/// </summary>
public static class Bridalia
{
    public static uint BridaliaSetContextDeviceFp(string value) => moosebridaliacsharp.bridalia_set_context_device_fp(value);

    public static uint BridaliaSetContextUserBridaliaFp(string value) => moosebridaliacsharp.bridalia_set_context_user_fp(value);
}
