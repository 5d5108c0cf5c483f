/*
 * Scrolls the main camera vertically from pointer input in LateUpdate, clamping it between a
 * bottom derived from the last floor and a top at _maxY. When the button goes down, UI and
 * 2D-collider raycasts choose between two click sounds. While the button is held, the camera
 * follows the pointer, and after release it coasts with decaying speed. The static dragEnabled
 * flag gates all of this, and a dialog-count listener clears it and mutes SFX while any dialog is
 * open. LastFloorYPosition must be set before BottomCameraPosition is meaningful.
 */
using DG.Tweening;
using Mafia.Library.Common;
using Mafia.Library.Dialogs;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Mafia.App.AudioMixerController;

namespace Mafia.App.View
{
  public class CameraController : MonoBehaviour
  {
    [SerializeField] private float _maxY;
    [SerializeField] private float _bottomSpace;
    /// <summary>
    /// The speed is multiplied by this value raised to deltaTime, so after one second of coasting a
    /// speed of 10 falls to 1.35.
    /// </summary>
    [SerializeField] private float _decelerationRate = 0.135f;
    private float _lastFloorYPosition;

    private Camera _mainCamera;
    /// <summary>
    /// Static, so it is shared by every instance and also changed by SetDragEnabled and the dialog
    /// listener.
    /// </summary>
    public static bool dragEnabled;

    private Vector3 _resetCamera;
    private Tweener _tweenerDown;
    private Tweener _tweenerUp;

    private Vector3 _prevPointerPositionPoint;
    private bool _drag;
    private float _dragSpeed;
    private bool _clickOnTheGameObject;

    GraphicRaycaster m_Raycaster;
    PointerEventData m_PointerEventData;
    EventSystem m_EventSystem;

    private void Start()
    {
      // Both the raycaster and the event system are taken from the first Canvas found.
      m_Raycaster = FindObjectOfType<Canvas>().gameObject.GetComponent<GraphicRaycaster>();
      m_EventSystem = FindObjectOfType<Canvas>().gameObject.GetComponent<EventSystem>();

      dragEnabled = true;

      if (Context.MusicPlayer != null)
      {
        Context.MusicPlayer.PlayMusic("mafia", MusicPlayer.Channel.Music, 0.25f);
      }

      _mainCamera = Camera.main;

      if (_mainCamera != null)
      {
        _mainCamera.transform.position = new Vector3(_mainCamera.transform.position.x, _maxY, _mainCamera.transform.position.z);
        _resetCamera = _mainCamera.transform.position;
      }

      // A positive dialog count disables dragging and fades the SFX group out over 0.5; a count of
      // zero or less re-enables dragging and fades SFX back in.
      FindObjectOfType<DialogsContainer>().AddCountChangeListener(count =>
      {
        if (count <= 0)
        {
          dragEnabled = true;
          FindObjectOfType<AudioMixerController>().SetSlowUnMuteMixerGroup(MasterMixerGroup.SFX, 0.5f);
          return;
        }

        dragEnabled = false;
        FindObjectOfType<AudioMixerController>().SetSlowMuteMixerGroup(MasterMixerGroup.SFX, 0.5f);
      });
    }

    public void SetDragEnabled(bool value)
    {
      dragEnabled = value;
    }

    public void SetCamMaxYPositionRatio()
    {
      GameObject point = GameObject.FindWithTag("MaxCamPoint");
      _mainCamera = Camera.main;
      // Places the top edge of the orthographic view on the tagged point; a point at 20 with size
      // 5 gives _maxY 15, which also becomes the reset position.
      _maxY = point.transform.position.y - _mainCamera.orthographicSize;

      _mainCamera.transform.position = new Vector3(_mainCamera.transform.position.x, _maxY, _mainCamera.transform.position.z);
      _resetCamera = _mainCamera.transform.position;
    }

    private void StopTwenningCamera()
    {
      _tweenerUp.Kill();
      _tweenerDown.Kill();
    }

    private void LateUpdate()
    {
      if (!dragEnabled)
      {
        return;
      }

      // A press that hits either a UI graphic or a 2D collider plays the "on" sound; otherwise it
      // plays the "off" sound.
      if (Input.GetMouseButtonDown(0))
      {
        _clickOnTheGameObject = false;
        m_PointerEventData = new PointerEventData(m_EventSystem);
        //Set the Pointer Event Position to that of the mouse position
        m_PointerEventData.position = Input.mousePosition;
        //Create a list of Raycast Results
        var results = new System.Collections.Generic.List<RaycastResult>();
        //Raycast using the Graphics Raycaster and mouse click position
        m_Raycaster.Raycast(m_PointerEventData, results);

        if(results.Count > 0)
        {
          _clickOnTheGameObject = true;
        }

        RaycastHit2D hit2D = Physics2D.Raycast(_mainCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
        if (hit2D)
        {
          _clickOnTheGameObject = true;
        }

        if (_clickOnTheGameObject)
        {
          Context.SoundPlayer.PlaySound("button_on", AudioMixerController.MasterMixerGroup.SFXCONST, 0.1f);
        }
        else
        {
          Context.SoundPlayer.PlaySound("button_off", AudioMixerController.MasterMixerGroup.SFXCONST, 0.1f);
        }
      }

      if (Input.GetMouseButton(0))
      {
        // Holding the pointer cancels any running tween so it cannot fight the drag.
        StopTwenningCamera();

        if (!_drag)
        {
          _drag = true;
          // The pointer is stored relative to the camera, so moving the camera does not feed back
          // into the next delta.
          _prevPointerPositionPoint = _mainCamera.ScreenToWorldPoint(Input.mousePosition) - _mainCamera.transform.position;
        }
        else
        {
          Vector3 pointerPositionPoint = _mainCamera.ScreenToWorldPoint(Input.mousePosition) - _mainCamera.transform.position;
          // If the pointer moves down from y 2 to 1.5, the camera rises by 0.5, so the content
          // follows the finger.
          float shouldMoved = _prevPointerPositionPoint.y - pointerPositionPoint.y;
          ApplyCameraMove(shouldMoved);
          // Stored as units per second so the release inertia is frame-rate independent.
          _dragSpeed = shouldMoved / Time.deltaTime;

          _prevPointerPositionPoint = pointerPositionPoint;
        }
      }
      else
      {
        _drag = false;

        if (_dragSpeed != 0)
        {
          ApplyCameraMove(_dragSpeed * Time.deltaTime);

          _dragSpeed *= Mathf.Pow(_decelerationRate, Time.deltaTime);

          // Speeds below 0.1 snap to zero to end the coasting.
          if (Mathf.Abs(_dragSpeed) < 0.1f)
          {
            _dragSpeed = 0;
          }
        }
      }
    }

    private void ApplyCameraMove(float distanceY)
    {
      Vector3 pos = _mainCamera.transform.position;
      // For example, with a bottom of 3 and _maxY of 15, a move that would reach 16 stops at 15.
      _mainCamera.transform.position = new Vector3(pos.x, Mathf.Clamp(pos.y + distanceY, BottomCameraPosition, _maxY), pos.z);
    }

    private void ReturnCamera()
    {
      _dragSpeed = 0;
      StopTwenningCamera();
      // Tweens this object's transform back to the stored top position over one second.
      _tweenerUp = transform.DOMove(_resetCamera, 1);
    }

    public void MoveToLastFloor()
    {
      _dragSpeed = 0;
      StopTwenningCamera();
      // The tween target is not clamped to the drag range.
      _tweenerDown = transform.DOMoveY(_lastFloorYPosition, 1);
    }

    public float LastFloorYPosition { get => _lastFloorYPosition; set => _lastFloorYPosition = value; }
    public float BottomVisiblePosition => _lastFloorYPosition - _bottomSpace;
    /// <summary>
    /// The lowest camera center keeps the view's bottom edge _bottomSpace below the last floor; a
    /// last floor at 0, bottom space 2 and size 5 give 3.
    /// </summary>
    public float BottomCameraPosition => (_lastFloorYPosition - _bottomSpace + _mainCamera.orthographicSize);
    /// <summary>
    /// Maps the camera height to the range 0 to 1 between the bottom and the top; with a bottom of
    /// 3, a top of 15 and y 9, the result is 0.5.
    /// </summary>
    public float RelativePosition => (transform.position.y - BottomCameraPosition) / (_maxY- BottomCameraPosition);
  }
}
