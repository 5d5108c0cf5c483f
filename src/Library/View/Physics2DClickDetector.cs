/*
 * Raises OnClick whenever the event system reports a pointer click on this object; with no
 * subscribers the click is ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.Library.View
{
    public class Physics2DClickDetector : MonoBehaviour,IPointerClickHandler
    {
        public delegate void ClickHandler();
        public event ClickHandler OnClick;

        private bool _pressed;

        public void OnPointerClick(PointerEventData eventData)
        {
            this.OnClick?.Invoke();
        }
    }
}
