// Stand-in for Game Center (UnityEngine.Social): signs in this machine's user, keeps scores and achievement progress in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static readonly LocalUser user = new LocalUser();
        private static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private static readonly Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        /// <summary>Keeps the best score of each leaderboard, as Game Center does.</summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore " + score + " to " + board);
            long best;
            if (!scores.TryGetValue(board, out best) || score > best)
                scores[board] = score;
            // The callback always gets true and runs before the method returns, while Unity sends
            // the score to the platform and answers later.
            if (callback != null) callback(true);
        }

        /// <summary>Keeps the highest progress of each achievement, as Game Center does.</summary>
        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + id + " " + progress + "%");
            Achievement achievement;
            if (!achievements.TryGetValue(id, out achievement))
                achievements[id] = achievement = new Achievement { id = id };
            achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
            achievement.lastReportedDate = DateTime.Now;
            if (callback != null) callback(true);
        }

        public static void LoadAchievements(Action<IAchievement[]> callback)
        {
            Debug.Log("Social.LoadAchievements: " + achievements.Count + " reported");
            callback(achievements.Values.ToArray<IAchievement>());
        }

        public static void ShowLeaderboardUI()
        {
            // Only logs each board's best score, where Unity opens the platform's leaderboard
            // screen.
            Debug.Log("Social.ShowLeaderboardUI" + (scores.Count == 0 ? ": no scores" : ""));
            foreach (KeyValuePair<string, long> score in scores)
                Debug.Log("  " + score.Key + ": " + user.userName + " " + score.Value);
        }

        private class LocalUser : ILocalUser
        {
            public string userName
            {
                get { return Environment.UserName; }
            }

            public string id
            {
                get { return "local:" + Environment.UserName; }
            }

            public bool underage
            {
                // Fixed at false here, whereas Unity takes this value from the signed-in platform
                // account.
                get { return false; }
            }

            public IUserProfile[] friends
            {
                get { return new IUserProfile[0]; }
            }

            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("Social.Authenticate: signed in as " + userName);
                // Always succeeds at once as the machine's user; Unity's platform sign-in can fail
                // and answers later.
                callback(true);
            }

            public override string ToString()
            {
                return userName;
            }
        }

        private class Achievement : IAchievement
        {
            public string id { get; set; }
            public double percentCompleted { get; set; }
            public DateTime lastReportedDate { get; set; }

            public override string ToString()
            {
                return id + " " + percentCompleted + "%";
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; }
        double percentCompleted { get; }
        DateTime lastReportedDate { get; }
    }

    public interface IAchievementDescription
    {
    }
}
