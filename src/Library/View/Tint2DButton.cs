using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.Library.View
{
    /// <summary>
    /// A clickable 2D sprite: a click on it raises OnClick.
    /// </summary>
    [RequireComponent(typeof(SpriteRenderer), typeof(Collider2D))]
    public class Tint2DButton : MonoBehaviour, IPointerClickHandler
    {
        public event Action OnClick;

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke();
        }
    }
}
