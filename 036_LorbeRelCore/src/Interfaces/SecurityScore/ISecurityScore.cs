namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Interface representing a Security Score service </summary>
    public interface ISecurityScore
    {
        /// <summary>
        /// Current aggregate security score.
        /// </summary>
        int Score { get; }
    }
}
