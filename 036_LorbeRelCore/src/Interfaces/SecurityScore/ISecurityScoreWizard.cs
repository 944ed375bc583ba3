namespace LorbeRel.Core.Interfaces.SecurityScore
{
    /// <summary>  Interface representing a Security Score service </summary>
    public interface ISecurityScoreWizard
    {
        /// <summary>
        /// Reports whether the wizard has been completed; SetCompleted records completion.
        /// </summary>
        bool IsCompleted();
        void SetCompleted();
    }
}
