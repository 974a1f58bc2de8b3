/*
 * Connects to the platform social service through Unity's Social API. Start authenticates the
 * local user; on success it logs the user details and loads achievement data for logging.
 * ReportScore, ReportProgress and ShowLeaderboard pass straight through to Social, and their
 * results go to logging callbacks.
 */
namespace MagicCube {
    using UnityEngine;
    using UnityEngine.SocialPlatforms;
    // iPhone game center demo
    public class IOSManager : MoreMountains.Tools.PersistentSingleton<IOSManager> {

        /// <summary>
        /// Result of the last authentication attempt.
        /// </summary>
        private bool GameCenterState;
        private string userInfo;
        /// <summary>
        /// Leaderboard that ReportScore submits to.
        /// </summary>
        public string leaderboardId = "score";


        // Use this for initialization
        void Start() {
            // Authentication is asynchronous; HandleAuthenticated receives the outcome.
            Social.localUser.Authenticate(HandleAuthenticated);
        }

        void HandleAuthenticated(bool success) {
            GameCenterState = success;
            Debug.Log("*** HandleAuthenticated: success = " + success);
            if (success) {
                userInfo = System.String.Format("Username: {0}\nUser ID: {1}\nIsUnderage: {2}"
                        , Social.localUser.userName, Social.localUser.id, Social.localUser.underage);
                Debug.Log(userInfo);

                // request achievments data from Game Center
                Social.LoadAchievements(ProcessLoadedAchievements);
            }
            else {
                Debug.Log("GameCenter初始化失败");
            }
        }

        private void ProcessLoadedAchievements(IAchievement[] achievements) {
            // Logs the count, or an error line when the service returns none, then one line per
            // achievement with its id, last report date and percent done.
            if (achievements.Length == 0)
                Debug.Log("Error: no achievements found");
            else
                Debug.Log("Got " + achievements.Length + " achievements");

            for (int i = 0; i < achievements.Length; i++) {
                print(achievements[i].id + "," + achievements[i].lastReportedDate + "," + achievements[i].percentCompleted);
            }
        }
        /// <summary>
        /// progress is the completion percentage that Social.ReportProgress expects, from 0 to 100.
        /// </summary>
        public void ReportProgress(string id, double progress) {
            Social.ReportProgress(id, progress, HandleProgressReported);
        }

        public void ReportScore(int score) {
            // Success or failure only reaches the log in HandleScoreReported.
            Social.ReportScore(score, leaderboardId, HandleScoreReported);
        }

        public void ShowLeaderboard() {
            Social.ShowLeaderboardUI();
        }



        public void HandleScoreReported(bool success) {
            Debug.Log(@"*** HandleScoreReported: success = " + success);
        }

        private void HandleProgressReported(bool success) {
            Debug.Log(@"*** HandleProgressReported: success = " + success);
        }

        private void HandleFriendsLoaded(bool success) {
            Debug.Log(@"*** HandleFriendsLoaded: success = " + success);
            foreach (IUserProfile user in Social.localUser.friends) {
                Debug.Log("* friend = " + user);
            }
        }

        private void HandleAchievementsLoaded(IAchievement[] achievements) {
            Debug.Log("* HandleAchievementsLoaded");
            foreach (IAchievement achievement in achievements) {
                Debug.Log("* achievement = " + achievement);
            }
        }

        private void HandleAchievementDescriptionsLoaded(IAchievementDescription[] achievementDescriptions) {
            Debug.Log("*** HandleAchievementDescriptionsLoaded");
            foreach (IAchievementDescription achievementDescription in achievementDescriptions) {
                Debug.Log("* achievementDescription = " + achievementDescription);
            }
        }


    }
}
