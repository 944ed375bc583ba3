namespace LorbeRel.Application.ViewModels.FileSharing.Models
{
    /// <summary>
    /// The member value is the unit step used when formatting sizes.
    /// </summary>
    public enum SizeType
    {
        /// <summary>
        /// Numeral system with a base of 10.
        /// </summary>
        Decimal = 1000,

        /// <summary>
        /// Numeral system with a base of 2.
        /// </summary>
        Binary = 1024,
    }
}
