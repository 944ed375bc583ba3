/*
 * Reasons a logout can carry; None, the zero value, is the default.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum LogoutExceptionCode
{
    None,
    AlienUser,
    Invalid403Response,
    TokenExpired
}
