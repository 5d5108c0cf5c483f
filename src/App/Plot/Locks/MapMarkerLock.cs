using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Plot.Locks
{
    [RequireComponent(typeof(SpriteRenderer), typeof(Collider2D))]
    public class MapMarkerLock : LockView, IPointerDownHandler
    {
        /// <summary>
        /// A map marker lock is shown while locked and hidden once unlocked, rather than greyed;
        /// once hidden it no longer gets events, since OnDisable removes its listener.
        /// </summary>
        protected override void SetUnlocked(bool unlocked)
        {
            base.SetUnlocked(unlocked);
            gameObject.SetActive(!unlocked);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnClick();
        }
    }
}
