/*
 * Linear search of an array for a value: an empty array gives false, and a null array throws when
 * enumerated.
 */
namespace LorbeRel.Shared
{
    public static class IntExtensions
    {
        public static bool InArray(this int number, int[] numbers)
        {
            foreach (int i in numbers)
            {
                if (i == number)
                    return true;
            }

            return false;
        }
    }
}
