/*
 * Linear membership test on an int array; an empty array returns false and a null array throws.
 */
namespace LorbeRel.Shared
{
    public static class IntExtensions
    {
        public static bool InArray(this int number, int[] numbers)
        {
            foreach (var number_ in numbers)
            {
                if (number_ == number)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
