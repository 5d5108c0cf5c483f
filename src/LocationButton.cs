/*
 * Turns a press on a location into an animated move to another scene. A pointer press calls
 * StartLoadLevel, which, while the button is still interactable, stops sound loops, fades the SFX
 * group and starts ZoomCamera. ZoomCamera disables the LocationButtons and canvas Buttons, shows
 * the dust effect and starts the scene load with activation held back. Half a second later it
 * hides a canvas and tweens the camera onto this button. Only when the camera move completes is
 * the loaded scene allowed to activate, so the switch waits for the zoom.
 */
using System.Collections;
using DG.Tweening;
using Mafia.App;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LocationButton : MonoBehaviour, IPointerDownHandler
{
    [SerializeField]
    private string _sceneName; 
    [SerializeField]
    private GameObject _dust;

    private Camera _camera;
    private AsyncOperation _asyncLoad;
    /// <summary>
    /// ZoomCamera clears this flag on each LocationButton it finds once one starts loading, so a
    /// second press starts no second load.
    /// </summary>
    private bool _interactable;
    private GameObject _canvas;

    public bool Interactable
    {
        set
        {
            _interactable = value;
        }
    }
    
    private void Awake()
    {
        _interactable = true;
    }

    private void Start()
    {
        _canvas = GameObject.FindWithTag("MainCanvas");
        _camera = FindObjectOfType<Camera>();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        StartLoadLevel();
    }

    public void StartLoadLevel()
    {
        if (_interactable)
        {
            Mafia.Library.Common.Context.SoundPlayer.StopLoops();
            FindObjectOfType<AudioMixerController>().SetSlowMuteMixerGroup(AudioMixerController.MasterMixerGroup.SFX, 1f);
            
            StartCoroutine(ZoomCamera());
            Mafia.Library.Common.Context.SoundPlayer.PlaySound("teleport", AudioMixerController.MasterMixerGroup.SFXCONST, 0.4f);
        }
    }

    private IEnumerator ZoomCamera()
    {
        foreach (var locationButton in FindObjectsOfType<LocationButton>())
        { 
            locationButton.Interactable = false; 
        }

        foreach (var button in _canvas.GetComponentsInChildren<Button>())
        {
            button.interactable = false;
        }
        
        _dust.transform.position = transform.position;
        _dust.SetActive(true);

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        StartCoroutine(LoadYourAsyncScene());

        yield return new WaitForSeconds(0.5f);
        FindObjectOfType<Canvas>().gameObject.SetActive(false);
        _camera.DOOrthoSize(2f, 1.5f);
        transform.DOScale(0.7f, 1.5f);
        _camera.transform.DOMove(new Vector3(transform.position.x, transform.position.y, _camera.transform.position.z), 1f).onComplete += () => 
        {
            FindObjectOfType<AudioMixerController>().SetSlowUnMuteMixerGroup(AudioMixerController.MasterMixerGroup.SFX, 1f);
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
            _asyncLoad.allowSceneActivation = true;
        };
    }

    private IEnumerator LoadYourAsyncScene()
    {
        _asyncLoad = SceneManager.LoadSceneAsync(_sceneName);
        // While activation is held, Unity keeps progress at 0.9 and isDone false until
        // ZoomCamera's tween callback sets allowSceneActivation.
        _asyncLoad.allowSceneActivation = false;

        while (!_asyncLoad.isDone)
        {
            yield return null;
        }
    }

    public string SceneName => _sceneName;
}
