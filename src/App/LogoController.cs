/*
 * Shows the version and a splash progress bar while the main scene loads in the background. Scene
 * activation is held back until _duration seconds have passed.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Mafia.Library.View;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mafia.App
{
    public class LogoController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _versionText;
        [SerializeField]
        private ResizeProgressBar _resizeProgress;
        [SerializeField]
        private float _duration;
        [SerializeField]
        private GameObject _context;
        private AsyncOperation _asyncLoad;
        private float _timer;
        private bool _canLoad;
        void Start()
        {
            Application.targetFrameRate = 60;
            _timer = 0;
            _canLoad = false;
            _versionText.SetText("Game version "+Application.version);
            // Tweens _timer from 0 to 0.6 over _duration, which adds a timed share to the bar on
            // top of load progress.
            DOTween.To(() => _timer, x => _timer = x, 0.6f, _duration);
            Invoke("EnableLoad", _duration);
            StartCoroutine(LoadMainSceneAsync());
            _context.SetActive(true);
        }

        /// <summary>
        /// Starts the load at low background priority with activation disabled. The coroutine only
        /// kicks it off and then ends.
        /// </summary>
        IEnumerator LoadMainSceneAsync()
        {
            _resizeProgress.SetProgress(0);
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            _asyncLoad = SceneManager.LoadSceneAsync("MainScene");
            _asyncLoad.allowSceneActivation = false;
            yield return null;
        }
        
        private void EnableLoad()
        {
            _canLoad = true;
        }
        void Update()
        {
            if (_asyncLoad != null)
            {
                if (!_canLoad)
                {
                    // Unity holds progress at 0.9 while activation is off, so the load contributes
                    // at most 0.45. The timer adds up to 0.6.
                    _resizeProgress.SetProgress(_asyncLoad.progress / 2 + _timer);
                }
                else
                {
                    // Once the time has passed, loading priority is restored and the scene may
                    // activate. Update repeats these two steps every frame until the scene
                    // switches.
                    Application.backgroundLoadingPriority = ThreadPriority.Normal;
                    _asyncLoad.allowSceneActivation = true;
                }
            }
        }
    }
}
