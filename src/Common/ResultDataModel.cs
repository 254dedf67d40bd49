namespace Common
{
    /// <summary>
    /// Category code of a platform reward (GDE reward_N_category)
    /// </summary>
    public enum RewardCategory
    {
        None,
        Vehicle,
        Platform,
        Viewer,
        Money,
        StudioEquipment
    }

    namespace ObjectModel
    {
        /// <summary>
        /// The ranking server's answer: the score's rank on the leaderboard (0 = first)
        /// </summary>
        public class RankingResultInfo
        {
            public int Ranking;
        }
    }
}
