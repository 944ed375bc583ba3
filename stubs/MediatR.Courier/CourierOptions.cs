namespace MediatR.Courier;

/// <summary>
/// Stand-in for MediatR.Courier's options: whether handlers run on the subscriber's synchronization context.
/// </summary>
public class CourierOptions
{
    public bool CaptureThreadContext { get; set; } = true;
}
