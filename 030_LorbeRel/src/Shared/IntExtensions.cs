/*
 * Linear membership test: returns true at the first equal element, and false for an empty array.
 */
namespace LorbeRel.Shared
{
    public static class IntExtensions
    {
        public static bool InArray(this int number, int[] numbers)
        {
            foreach (int n in numbers)
            {
                if (n == number)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
