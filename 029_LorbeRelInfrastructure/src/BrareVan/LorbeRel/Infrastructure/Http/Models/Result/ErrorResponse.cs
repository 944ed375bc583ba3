namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

/// <summary>
/// The error body the API returns with a failed request.
/// </summary>
public sealed class ErrorResponse
{
    public int Code { get; init; }

    public string Message { get; init; } = string.Empty;
}
