// Stand-in for the Appodeal Unity plugin (AppodealAds.Unity.Api.Appodeal): ad types requested at
// initialize are loaded; a shown non-skippable video plays through at once (shown, finished,
// closed(true)) and the next one loads. Banners load only when requested at initialize.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        internal const int NON_SKIPPABLE_VIDEO = 128;

        private static int _loaded;
        private static INonSkippableVideoAdListener _videoListener;
        private static IBannerAdListener _bannerListener;

        public static void initialize(string appKey, int adTypes, bool hasConsent)
        {
            Debug.Log("[Appodeal] initialize: types=" + adTypes + "; consent=" + hasConsent);
            _loaded = adTypes;
            // Load callbacks fire at once inside initialize, and only to a listener set before it;
            // the plugin loads ads in the background and reports later.
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0) _videoListener?.onNonSkippableVideoLoaded(false);
            if ((adTypes & (BANNER | BANNER_BOTTOM)) != 0) _bannerListener?.onBannerLoaded(false);
        }

        public static bool isLoaded(int adTypes) => (_loaded & adTypes) != 0;

        public static bool show(int adTypes)
        {
            if (!isLoaded(adTypes))
            {
                Debug.Log("[Appodeal] show " + adTypes + ": not loaded");
                return false;
            }

            Debug.Log("[Appodeal] show " + adTypes);
            if ((adTypes & NON_SKIPPABLE_VIDEO) != 0)
            {
                _videoListener?.onNonSkippableVideoShown();
                _videoListener?.onNonSkippableVideoFinished();
                _videoListener?.onNonSkippableVideoClosed(true);
                _videoListener?.onNonSkippableVideoLoaded(false);
            }
            else
                _bannerListener?.onBannerShown();

            return true;
        }

        /// <summary>
        /// Only logs here; the plugin's hide takes the shown banner off the screen.
        /// </summary>
        public static void hide(int adTypes) => Debug.Log("[Appodeal] hide " + adTypes);

        public static void onResume() => Debug.Log("[Appodeal] onResume");

        public static void disableLocationPermissionCheck() => Debug.Log("[Appodeal] disableLocationPermissionCheck");

        public static void disableWriteExternalStoragePermissionCheck() =>
            Debug.Log("[Appodeal] disableWriteExternalStoragePermissionCheck");

        public static void disableNetwork(string network) => Debug.Log("[Appodeal] disableNetwork " + network);

        public static void setNonSkippableVideoCallbacks(INonSkippableVideoAdListener listener) => _videoListener = listener;

        public static void setBannerCallbacks(IBannerAdListener listener) => _bannerListener = listener;
    }
}
