/*
 * Exception that wraps an error record, using its message as the exception message and keeping the
 * record on Error, while the code and any level or type that is set are copied into Data as text.
 */
using System;

namespace LorbeRel.Infrastructure.FendaTo;

public class FendaToTrackerException : Exception
{
    public FendaToTrackerErrorRecord Error { get; }

    public FendaToTrackerException(FendaToTrackerErrorRecord error)
        : base(error.Message)
    {
        Error = error;
        Data.Add("ErrorCode", $"FendaTo error code: {error.Code}");
        
        // Level and type are added only when not null, so unset fields leave no Data key.
        if (error.Level != null)
        {
            Data.Add("ErrorLevel", $"FendaTo error level: {error.Level}");
        }
        
        if (error.ErrorType != null)
        {
            Data.Add("ErrorType", $"FendaTo error type: {error.ErrorType}");
        }
    }
}
