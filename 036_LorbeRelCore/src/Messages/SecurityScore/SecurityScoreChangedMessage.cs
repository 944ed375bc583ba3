/*
 * Carries an updated security score as a plain int that stays settable after construction.
 */
namespace LorbeRel.Core.Messages.SecurityScore
{
    public struct SecurityScoreChangedMessage
    {
        public SecurityScoreChangedMessage(int secureScore)
        {
            SecurityScore = secureScore;
        }

        public int SecurityScore { get; set; }
    }
}
