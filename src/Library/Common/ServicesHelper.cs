/*
 * Wraps the native game-services plugin for sign-in, sign-out, achievements and leaderboards.
 * Availability is read once when the component is enabled, and each call first checks that cached
 * flag and, where there is a callback, answers false to it. Showing achievements or a leaderboard
 * signs the user in first when needed and then calls itself again. Sign-in changes are raised
 * through OnSignInChanged before the caller's callback runs, while score and achievement reports
 * only log their results.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class ServicesHelper : MonoBehaviour
    {
        /// <summary>
        /// Set in OnEnable, so a call made before the component is first enabled sees false.
        /// </summary>
        private bool _available;
        private bool _initialized;
        private OperationCompletedHandler _operationCompletedHandler;

        public event SignInChangeHandler OnSignInChanged;

        private void OnEnable()
        {
            _available = NPBinding.GameServices.IsAvailable();
        }

        public bool IsSignedInServices()
        {
            return _available && NPBinding.GameServices.LocalUser.IsAuthenticated;
        }

        public void SignInServices(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler.Invoke(false);
                return;
            }

            // When the user is already signed in, the event and the callback fire at once and no
            // native call is made.
            if (NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                OnSignInChanged.Invoke(true);
                completedHandler.Invoke(true);
                return;
            }

            // The plugin answers asynchronously; the event fires only on success, and the callback
            // fires either way.
            NPBinding.GameServices.LocalUser.Authenticate((success, error) =>
            {
                if (success) OnSignInChanged.Invoke(true);
                completedHandler.Invoke(success);
                Debug.Log("[ServiceHelper] SignInServices : success='" + success + "'; error='" + error + "'");
            });
        }

        public void SignOutServices(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler.Invoke(false);
                return;
            }

            // A user who is already signed out counts as a successful sign-out.
            if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                OnSignInChanged.Invoke(false);
                completedHandler.Invoke(true);
                return;
            }

            NPBinding.GameServices.LocalUser.SignOut((success, error) =>
            {
                if (success) OnSignInChanged.Invoke(false);
                completedHandler.Invoke(success);
                Debug.Log("[ServiceHelper] SignOutServices : success='" + success + "'; error='" + error + "'");
            });
        }

        public void ShowAchevs(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler.Invoke(false);
                return;
            }

            if (!IsSignedInServices())
            {
                // After a successful sign-in the method runs again, this time taking the signed-in
                // path to the native UI.
                SignInServices(success =>
                {
                    if (success) ShowAchevs(completedHandler);
                    else completedHandler.Invoke(false);
                });
                return;
            }

            NPBinding.GameServices.ShowAchievementsUI(error =>
            {
                // The UI call counts a null or empty error string as success.
                completedHandler.Invoke(string.IsNullOrEmpty(error));
                Debug.Log("[ServiceHelper] ShowAchevs : error='" + error + "'");
            });
        }

        public void ShowLeaderbord(string leaderboardId, OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler.Invoke(false);
                return;
            }

            if (!IsSignedInServices())
            {
                SignInServices(success =>
                {
                    if (success) ShowLeaderbord(leaderboardId, completedHandler);
                    else completedHandler.Invoke(false);
                });
                return;
            }

            NPBinding.GameServices.ShowLeaderboardUIWithGlobalID(leaderboardId, eLeaderboardTimeScope.ALL_TIME, error =>
            {
                completedHandler.Invoke(string.IsNullOrEmpty(error));
                Debug.Log("[ServiceHelper] ShowLeaderbord : error='" + error + "'");
            });
        }

        public void SendScore(string leaderboardId, long value)
        {
            // A score report checks only availability and does not require the user to be signed
            // in.
            if (!_available) return;

            NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardId, value, (success, error) =>
                Debug.Log("[ServiceHelper] SendCoins : success='" + success + "'; error='" + error + "'"));
        }

        /// <summary>
        /// Sends a value of one, which is 100 percent for an achievement that needs a single step.
        /// </summary>
        public void SendAchiev(string achievId)
        {
            SendAchiev(achievId, 1);
        }

        public void SendAchiev(string achievId, long value)
        {
            if (!_available || !IsSignedInServices()) return;
            Debug.Log("[ServicesHelper] SendUpAchiev : id='" + achievId + "'; v=" + value + "; sv=" + value + "; sc=" + NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId));
            var stepCount = NPBinding.GameServices.GetNoOfStepsForCompletingAchievement(achievId);
            // Progress is the value as a percentage of the achievement's step count, capped at
            // 100; with 10 steps, a value of 3 reports 30, and a value of 15 gives 150, which is
            // clamped to 100.
            var progress = (double) value / stepCount * 100.0;
            if (progress > 100) progress = 100; 
            NPBinding.GameServices.ReportProgressWithGlobalID(achievId, progress, (success, error) =>
                Debug.Log("[ServicesHelper] SendAchiev: success='" + success + "'; error='" + error + "'"));
        }

        public delegate void OperationCompletedHandler(bool success);

        public delegate void SignInChangeHandler(bool signed);
    }
}
