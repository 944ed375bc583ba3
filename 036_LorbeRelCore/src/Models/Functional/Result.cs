/*
 * Success-or-failure outcomes carrying error text, a numeric code and a used URL; the static
 * factories on the non-generic Result build both Result and the typed Result<T>, and guards flag
 * contradictory states such as success with an error or success without a value.
 */
using LorbeRel.Shared;

namespace LorbeRel.Core.Models.Functional;

public class Result
{
    protected Result(bool success, string error, int errorCode = 0, string usedUrl = "")
    {
        // Ok() passes an empty error, so it never trips this check.
        Guard.IsFalse(success && !string.IsNullOrEmpty(error), occasion: "Creating successful result with provided error message.");
        Success = success;
        ErrorCode = errorCode;
        // A null error or URL is stored as empty text.
        Error = error ?? "";
        UsedUrl = usedUrl ?? "";
    }

    public bool Success { get; }

    public string Error { get; }

    public int ErrorCode { get; }

    public string UsedUrl { get; }

    public static Result Fail(string errorMessage, int errorCode = 0, string usedUrl = "")
    {
        return new Result(success: false, errorMessage ?? "", errorCode, usedUrl);
    }

    public static Result<T> Fail<T>(string errorMessage = "", int errorCode = 0, string usedUrl = "")
    {
        // Passing default is allowed because the Result<T> guard only demands a value when success
        // is true.
        return new Result<T>(value: default, success: false, errorMessage ?? "", errorCode, usedUrl ?? "");
    }

    public static Result Ok()
    {
        return new Result(success: true, "", 0, "");
    }

    public static Result<T> Ok<T>(T value)
    {
        return new Result<T>(value, success: true, "", 0, "");
    }
}

public class Result<T>
{
    private T _value;

    protected internal Result(T value, bool success, string error, int errorCode = 0, string usedUrl = "")
    {
        // Ok<T>(null) trips this guard; for non-nullable value types the check always passes.
        Guard.IsTrue(value != null || !success, "Creating successful result that contains no value.");
        Value = value;
        Success = success;
        // Stored as given, without Result's null-to-empty replacement.
        Error = error;
        ErrorCode = errorCode;
        UsedUrl = usedUrl;
    }

    public T Value
    {
        get
        {
            // Reading Value from a failed result trips this guard, so check Success first.
            Guard.IsTrue(Success, "Result value without success.");
            return _value;
        }
        private set => _value = value;
    }

    public bool Success { get; }

    public string Error { get; }

    public int ErrorCode { get; }

    public string UsedUrl { get; }
}
