// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: a local user who signs in, achievements and scores kept in memory for the run.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform _active;

        public static ISocialPlatform Active
        {
            // When nothing has been assigned, the local platform is created on first use on every
            // platform, unlike Unity, whose default on iOS is Game Center.
            get { return _active ?? (_active = new LocalSocialPlatform()); }
            set { _active = value; }
        }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Active.LoadAchievements(callback);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Active.ReportScore(score, board, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void LoadAchievements(Action<IAchievement[]> callback);

        void ReportScore(long score, string board, Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }

        bool completed { get; }
    }

    // The player on this machine: signing in always succeeds.
    internal class LocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            if (callback != null) callback(true);
        }
    }

    internal class Achievement : IAchievement
    {
        internal double Percent;

        public string id { get; private set; }

        public bool completed { get { return Percent >= 100.0; } }

        internal Achievement(string id) { this.id = id; }
    }

    // The platform used when no other is active. Reports need a signed-in user, as on a real platform;
    // progress only goes up, and a leaderboard keeps its best score.
    internal class LocalSocialPlatform : ISocialPlatform
    {
        private readonly LocalUser _user = new LocalUser();
        private readonly List<Achievement> _achievements = new List<Achievement>();
        private readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();

        public ILocalUser localUser { get { return _user; } }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            bool ok = _user.authenticated && !string.IsNullOrEmpty(achievementID);
            if (ok)
            {
                // Any non-empty id gets an achievement on its first report, unlike Unity's local
                // platform, which fails an id that has no achievement description.
                Achievement a = Find(achievementID, true);
                a.Percent = Math.Max(a.Percent, Math.Min(100.0, progress));
            }
            if (callback != null) callback(ok);
        }

        // Adds to an achievement's progress (in percent points), capped at 100.
        internal void AddProgress(string achievementID, double percent, Action<bool> callback)
        {
            bool ok = _user.authenticated && !string.IsNullOrEmpty(achievementID) && percent >= 0;
            if (ok)
            {
                Achievement a = Find(achievementID, true);
                a.Percent = Math.Min(100.0, a.Percent + percent);
            }
            if (callback != null) callback(ok);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            if (callback == null) return;
            if (!_user.authenticated) { callback(new IAchievement[0]); return; }
            callback(_achievements.ToArray());
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = _user.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                long best;
                if (!_bestScores.TryGetValue(board, out best) || score > best) _bestScores[board] = score;
            }
            if (callback != null) callback(ok);
        }

        private Achievement Find(string id, bool create)
        {
            foreach (Achievement a in _achievements)
                if (a.id == id) return a;
            if (!create) return null;
            var added = new Achievement(id);
            _achievements.Add(added);
            return added;
        }
    }
}
