/*
 * Codes for server-side failures; UNDEFINED is the only member.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum ServerSideExceptionCode
{
    UNDEFINED
}
