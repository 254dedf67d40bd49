// Stand-in for Google Play Games for Unity: the platform signs the local user in and keeps achievements and scores in memory for the run.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        // An achievement's step count is defined on Play Games' servers, absent here: every incremental
        // achievement counts this many steps to complete.
        private const int StepsToUnlock = 100;

        private static PlayGamesPlatform _instance;
        private static PlayGamesClientConfiguration _configuration;

        private readonly LocalSocialPlatform _local = new LocalSocialPlatform();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        private PlayGamesPlatform() { }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            _configuration = configuration;
        }

        // Makes Play Games the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return _local.localUser; } }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            _local.AddProgress(achievementID, 100.0 * steps / StepsToUnlock, callback);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            _local.ReportProgress(achievementID, progress, callback);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) { _local.LoadAchievements(callback); }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            _local.ReportScore(score, board, callback);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private readonly bool _savedGamesEnabled;

        private PlayGamesClientConfiguration(bool savedGamesEnabled) { _savedGamesEnabled = savedGamesEnabled; }

        public class Builder
        {
            private bool _savedGames;

            public Builder EnableSavedGames()
            {
                _savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(_savedGames); }
        }
    }
}
