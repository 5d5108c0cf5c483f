/*
 * Base for anything that shows a lock's state. In Start it takes the stored state, it switches to
 * unlocked when a LOCK_REMOVED message names its lock type, and a click while locked shows a
 * dialog with the price formatted by LargeNumber. Subclasses override SetUnlocked to change their
 * look and call the base so the flag stays in step.
 */
using Mafia.App.Dialogs;
using Mafia.Library;
using UnityEngine;

namespace Mafia.App.Plot.Locks
{
    public abstract class LockView : MonoBehaviour
    {
        [SerializeField] private LockType _lockType;

        private bool _unlocked;

        private void Start()
        {
            SetUnlocked(LockUtils.IsUnlocked(_lockType));
        }

        private void OnEnable()
        {
            Messenger.AddListener(MessageKeys.LOCK_REMOVED, OnLockRemoved);
        }
        
        private void OnDisable()
        {
            Messenger.RemoveListener(MessageKeys.LOCK_REMOVED, OnLockRemoved);
        }

        /// <summary>
        /// Only ever moves the view to unlocked, because no message here closes a lock again.
        /// </summary>
        private void OnLockRemoved(Bundle bundle)
        {
            if (bundle.Get<LockType>(MessageKeys.LOCK_TYPE_VALUE) == _lockType)
            {
                SetUnlocked(true);
            }
        }

        protected virtual void SetUnlocked(bool unlocked)
        {
            _unlocked = unlocked;
        }
        
        protected void OnClick()
        {
            if (!_unlocked)
            {
                FindObjectOfType<MafiaDialogsContainer>().ShowOneButtonDialog(MafiaLocalizationKeys.LOCKS_LOCKED_DIALOG_TITLE, new object[0], MafiaLocalizationKeys.LOCKS_LOCKED_DIALOG_MESSAGE, new object[] {LargeNumber.ToString(LockUtils.GetUnlockPrice(_lockType))}, null);
            }
        }
    }
}
