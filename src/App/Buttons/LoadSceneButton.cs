/*
 * Turns a button click into a transition to the scene named "MapScene", and does so at most once.
 * A click starts loading that scene in the background but holds back activation. While it loads,
 * the button zooms the camera, mutes SFX, and flies and enlarges an image towards the camera. When
 * the image's 1.2 second move ends, SFX is unmuted, normal loading priority is restored and the
 * loaded scene may activate.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Mafia.App.Buttons
{
    public class LoadSceneButton : MonoBehaviour
    {
        [SerializeField] private Image _image;
        private Camera _camera;
        private bool _interactable;
        private AsyncOperation _asyncLoad;
        
        void Start()
        {
            _interactable = true;
            _camera = FindObjectOfType<Camera>();
            GetComponent<Button>().onClick.AddListener(LoadMapScene);
        }
        private IEnumerator NormalizeMusicSpeed()
        {
            Library.Common.Context.SoundPlayer.PlaySound("teleport", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
            yield return new WaitForSeconds(0.3f);
            Library.Common.Context.MusicPlayer.MusicChangeSpeed(1.0f, 0.5f);
        }

        public void LoadMapScene()
        {
            if (!_interactable)
                return;
            
            _interactable = false;
            // Moves the image to its grandparent and makes it the last sibling, so it draws over
            // its former siblings.
            _image.transform.SetParent(transform.parent.transform.parent);
            _image.transform.SetAsLastSibling();
            StartCoroutine(NormalizeMusicSpeed());
            // Shrinks the orthographic size to three quarters over 1.2 s (10 becomes 7.5), which
            // zooms in.
            _camera.DOOrthoSize(_camera.orthographicSize * 0.75f, 1.2f);
            FindObjectOfType<AudioMixerController>().SetSlowMuteMixerGroup(AudioMixerController.MasterMixerGroup.SFX, 0.5f);
            Application.backgroundLoadingPriority = ThreadPriority.Low;
            // StartCoroutine runs LoadYourAsyncScene up to its first yield at once, so _asyncLoad
            // is assigned before the tween below can complete and use it.
            StartCoroutine(LoadYourAsyncScene());
            _image.transform.DOMove(_camera.transform.position, 1.2f).onComplete += () =>
            {
                FindObjectOfType<AudioMixerController>().SetSlowUnMuteMixerGroup(AudioMixerController.MasterMixerGroup.SFX, 0.5f);
                Application.backgroundLoadingPriority = ThreadPriority.Normal;
                _asyncLoad.allowSceneActivation = true;
            };
            FindObjectOfType<Canvas>().renderMode = RenderMode.WorldSpace;
            _image.transform.DOScale(8, 1.2f);
        }

        IEnumerator LoadYourAsyncScene()
        {
            _asyncLoad = SceneManager.LoadSceneAsync("MapScene");
            // With activation held back, isDone stays false and the scene stays inactive until the
            // tween's completion callback sets this flag to true.
            _asyncLoad.allowSceneActivation = false;

            while (!_asyncLoad.isDone)
            {
                yield return null;
            }
        }
     
    }
}
