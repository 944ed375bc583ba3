namespace LorbeRel.Core.Interfaces.Location
{
    using System;
    using System.Threading.Tasks;
    using Models.Authentication;

    /// <summary>
    /// Updates location of the current user from remote source.
    /// </summary>
    public interface ILocationUpdater
    {
        /// <summary>
        /// Occurs when location of the current user changes.
        /// </summary>
        event EventHandler<Location> LocationChanged;

        /// <summary>
        /// Gets current location of the user.
        /// </summary>
        Location CurrentLocation { get; }

        /// <summary>
        /// Updates location of the current user from remote source.
        /// </summary>
        Task UpdateLocation();
    }
}
