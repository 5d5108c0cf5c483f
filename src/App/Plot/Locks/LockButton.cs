/*
 * A UI button that tints itself and its child graphics with a locked colour while its lock is
 * closed, and restores its starting look once the lock opens. Clicks go to LockView, which shows
 * the locked dialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Mafia.App.Plot.Locks
{
    [RequireComponent(typeof(Button))]
    public class LockButton : LockView, IPointerClickHandler
    {
        [SerializeField] private Color _lockedColor = Color.white;

        private Color _unlockedColor;
        private Material _unlockedMaterial;

        /// <summary>
        /// Saves the image's starting colour and material here because Awake runs before
        /// LockView.Start makes the first SetUnlocked call.
        /// </summary>
        private void Awake()
        {
            _unlockedMaterial = GetComponent<Image>().material;
            _unlockedColor = GetComponent<Image>().color;
        }

        protected override void SetUnlocked(bool unlocked)
        {
            base.SetUnlocked(unlocked);
            GetComponent<Image>().color = unlocked ? _unlockedColor : _lockedColor;
            GetComponent<Image>().material = unlocked ? _unlockedMaterial : null;
            // Only the Button component is turned off, while OnPointerClick belongs to this
            // component, so clicks on a locked button still reach OnClick and the dialog.
            GetComponent<Button>().enabled = unlocked;
            // GetComponentsInChildren also returns this object's own Image, and every child gets
            // the root's saved colour and material, not its own.
            foreach (Image image in transform.GetComponentsInChildren<Image>())
            {
                image.material = unlocked ? _unlockedMaterial : null;
                image.color = unlocked ? _unlockedColor : _lockedColor;
            }
            foreach (TMPro.TextMeshProUGUI text in transform.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
            {
                text.color = unlocked ? _unlockedColor : _lockedColor;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick();
        }
    }
}
