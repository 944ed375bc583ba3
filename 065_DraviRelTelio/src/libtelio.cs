/*
 * Declares an empty public class with no members.
 */
namespace DraviRel.Telio
{
    public class libtelio
    {
    }
}
