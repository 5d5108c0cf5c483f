// Stand-in for VoxelBusters Native Plugins game services (VoxelBusters.NativePlugins
// GameServices, LocalUser, eLeaderboardTimeScope): signs in a local player, records achievement
// progress and leaderboard scores in memory and logs them; the native views show nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace VoxelBusters.NativePlugins
{
    /// <summary>
    /// Sign-in here succeeds at once with no platform prompt. In the plugin, authentication goes
    /// through the device's game service and can fail or wait on the player.
    /// </summary>
    public delegate void GameServicesCompletion(bool success, string error);

    public delegate void GameServicesViewClosed(string error);

    public enum eLeaderboardTimeScope
    {
        ALL_TIME
    }

    public class GameServices
    {
        private const string NotSignedIn = "The local user is not signed in.";

        private readonly Dictionary<string, double> _achievements = new Dictionary<string, double>();
        private readonly Dictionary<string, long> _scores = new Dictionary<string, long>();

        public LocalUser LocalUser { get; } = new LocalUser();

        public bool IsAvailable() => true;

        public int GetNoOfStepsForCompletingAchievement(string achievementId) => 1;

        public void ReportProgressWithGlobalID(string achievementId, double progress, GameServicesCompletion onCompletion)
        {
            if (!LocalUser.IsAuthenticated)
            {
                onCompletion?.Invoke(false, NotSignedIn);
                return;
            }

            if (!_achievements.TryGetValue(achievementId, out var old) || progress > old)
                _achievements[achievementId] = progress;
            Debug.Log("[GameServices] ReportProgress: " + achievementId + " = " + _achievements[achievementId] + "%");
            onCompletion?.Invoke(true, null);
        }

        public void ReportScoreWithGlobalID(string leaderboardId, long score, GameServicesCompletion onCompletion)
        {
            if (!LocalUser.IsAuthenticated)
            {
                onCompletion?.Invoke(false, NotSignedIn);
                return;
            }

            if (!_scores.TryGetValue(leaderboardId, out var old) || score > old)
                _scores[leaderboardId] = score;
            Debug.Log("[GameServices] ReportScore: " + leaderboardId + " = " + score + " (best " + _scores[leaderboardId] + ")");
            onCompletion?.Invoke(true, null);
        }

        /// <summary>
        /// No native view is shown here, and the callback runs at once. The plugin presents the
        /// view and calls back only when the player closes it.
        /// </summary>
        public void ShowAchievementsUI(GameServicesViewClosed onCompletion)
        {
            Debug.Log("[GameServices] ShowAchievementsUI: " +
                      string.Join(", ", _achievements.Select(pair => pair.Key + "=" + pair.Value + "%")));
            onCompletion?.Invoke(LocalUser.IsAuthenticated ? null : NotSignedIn);
        }

        public void ShowLeaderboardUIWithGlobalID(string leaderboardId, eLeaderboardTimeScope timeScope,
            GameServicesViewClosed onCompletion)
        {
            Debug.Log("[GameServices] ShowLeaderboardUI: " + leaderboardId + " " + timeScope + " best=" +
                      (_scores.TryGetValue(leaderboardId, out var score) ? score.ToString() : "none"));
            onCompletion?.Invoke(LocalUser.IsAuthenticated ? null : NotSignedIn);
        }
    }

    public class LocalUser
    {
        public bool IsAuthenticated { get; private set; }

        public void Authenticate(GameServicesCompletion onCompletion)
        {
            IsAuthenticated = true;
            Debug.Log("[GameServices] Authenticate: signed in the local player");
            onCompletion?.Invoke(true, null);
        }

        public void SignOut(GameServicesCompletion onCompletion)
        {
            IsAuthenticated = false;
            Debug.Log("[GameServices] SignOut");
            onCompletion?.Invoke(true, null);
        }
    }
}
