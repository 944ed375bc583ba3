/*
 * Records one authentication failure: its category and the API result, when one exists.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Application.UIServices.ErrorsRepository;

public class AuthenticationError
{
    public ApiResultType ApiResult { get; set; }

    public AuthenticationErrorType ErrorType { get; set; }
}
