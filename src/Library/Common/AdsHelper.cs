using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Mafia.App.Dialogs;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.Library.Common
{
    [DisallowMultipleComponent]
    public class AdsHelper : MonoBehaviour, IBannerAdListener, INonSkippableVideoAdListener
    {
        private const int NonSkippableVideoType = 128;

        [SerializeField] private string _androidAppodealId;
        private bool _bannerVisible;

        private bool _initialized;
        [SerializeField] private string _iosAppodealId;
        private VideoShownHandler _onVideoShown;
        private volatile ThreadHelper _threadHelper;

        private void Start()
        {
            Debug.Log("[AdsHelper] Start : ");

            Appodeal.disableLocationPermissionCheck();
            Appodeal.disableWriteExternalStoragePermissionCheck();
            Appodeal.setNonSkippableVideoCallbacks(this);
            Appodeal.setBannerCallbacks(this);
            Appodeal.disableNetwork("vungle");
            Appodeal.disableNetwork("inmobi");
            Appodeal.disableNetwork("ironsource");

#if UNITY_IOS
            Appodeal.initialize(_iosAppodealId, NonSkippableVideoType, false);
#else
            Appodeal.initialize(_androidAppodealId, NonSkippableVideoType, false);
#endif
            _initialized = true;
            SetBannerVisible(_bannerVisible);
        }

        private void OnEnable()
        {
            SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus)
            {
                Appodeal.onResume();
            }
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }

        private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
        {
            _onVideoShown = null;
        }


        public void SetBannerVisible(bool bannerVisible)
        {
            Debug.Log("[AdsHelper] SetBannerVisible : " + bannerVisible);
            if (_initialized)
            {
                if (bannerVisible)
                    Appodeal.show(Appodeal.BANNER_BOTTOM);
                else
                    Appodeal.hide(Appodeal.BANNER);
            }

            _bannerVisible = bannerVisible;
        }

        public void PlayVideo(VideoShownHandler callback)
        {
            var loaded = Appodeal.isLoaded(NonSkippableVideoType);
            if (loaded)
            {
                if (_threadHelper == null) _threadHelper = GetComponent<ThreadHelper>();
                Appodeal.show(NonSkippableVideoType);
                _onVideoShown = callback;
            }
            else
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                    FindObjectOfType<MafiaDialogsContainer>().ShowToast("no_internet_error");
                else
                    FindObjectOfType<MafiaDialogsContainer>().ShowToast("load_video_error");
            }
        }

        public void onNonSkippableVideoLoaded(bool isPrecache)
        {
            Debug.Log("[Appodeal] onNonSkippableVideoLoaded : " + isPrecache);
        }

        public void onNonSkippableVideoFailedToLoad()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFailedToLoad : ");
        }

        public void onNonSkippableVideoShown()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoShown : ");
        }

        public void onNonSkippableVideoFinished()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoFinished : ");
        }

        public void onNonSkippableVideoClosed(bool finished)
        {
            Debug.Log("[Appodeal] onNonSkippableVideoClosed : " + finished);
            _threadHelper.Enqueue(() =>
            {
                if (_onVideoShown != null & (finished)) _onVideoShown();
                _onVideoShown = null;
            });
        }

        public void onNonSkippableVideoExpired()
        {
            Debug.Log("[Appodeal] onNonSkippableVideoExpired : ");
        }

        public void onBannerLoaded(bool isPrecache)
        {
            Debug.Log("[Appodeal] onBannerLoaded : " + isPrecache);
        }

        public void onBannerFailedToLoad()
        {
            Debug.Log("[Appodeal] onBannerFailedToLoad : ");
        }

        public void onBannerShown()
        {
            Debug.Log("[Appodeal] onBannerShown : ");
        }

        public void onBannerClicked()
        {
            Debug.Log("[Appodeal] onBannerClicked : ");
        }

        public void onBannerExpired()
        {
            Debug.Log("[Appodeal] onBannerExpired : ");
        }

        public delegate void VideoShownHandler();
    }
}
