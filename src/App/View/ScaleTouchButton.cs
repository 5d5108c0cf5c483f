/*
 * Enlarges the object while the pointer is down and restores the scale captured at Start on
 * release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.View
{
  public class ScaleTouchButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
  {
    [SerializeField]
    private float _touchedScale = 1.05f;

    private Vector3 _normalScale;

    private void Start()
    {
      _normalScale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      // The pressed scale is absolute, not a multiple of the normal scale, so a button scaled to 2
      // shrinks to 1.05 when pressed.
      transform.localScale = new Vector3(_touchedScale, _touchedScale, _touchedScale);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      transform.localScale = _normalScale;
    }
  }
}
