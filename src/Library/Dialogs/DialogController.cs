/*
 * Tracks the dialogs that are on screen as a stack. ShowDialog subscribes the controller to a
 * dialog's shown and hidden events before showing it, so the dialog adds itself to the list when
 * it appears and removes itself when it hides. Every change reports the new count through
 * OnCountChanged. The last entry is the most recently shown dialog, and it is the one
 * CloseTopDialog hides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Mafia.Library.Dialogs
{
    public class DialogController
    {
        public delegate void CountChangeHandler(int count);

        private readonly RectTransform _containerTransform;

        /// <summary>
        /// Ordered by the time each dialog was shown; the last element is the top dialog.
        /// </summary>
        private readonly List<GameObject> _activeDialogs = new List<GameObject>();

        public DialogController(RectTransform containerTransform)
        {
            _containerTransform = containerTransform;
        }

        public event CountChangeHandler OnCountChanged;

        public void ShowDialog(GameObject dialogObject)
        {
            // The handlers must be attached before Show, because Show raises the shown event
            // synchronously and that event is what records the dialog.
            dialogObject.GetComponent<Dialog>()
                .AddShownHandler(OnDialogShown)
                .AddHiddenHandler(OnDialogHidden)
                .Show(_containerTransform);

            var rectTransform = dialogObject.GetComponent<RectTransform>();
            // Scale and position are reset after reparenting so the dialog sits at the container's
            // origin at unit scale.
            rectTransform.localScale = new Vector3(1f, 1f, 1f);
            rectTransform.localPosition = new Vector3(0f, 0f, 0f);
        }

        public List<Dialog> GetDialogs() => _activeDialogs.ConvertAll(d => d.GetComponent<Dialog>());

        public bool HasActiveDialog()
        {
            return _activeDialogs.Count > 0;
        }

        public void CloseTopDialog()
        {
            // Requires at least one active dialog, as OnBackKey checks first. Hide raises the
            // hidden event, which removes the entry through OnDialogHidden.
            _activeDialogs[_activeDialogs.Count - 1].GetComponent<Dialog>().Hide();
        }

        public void OnDialogShown(GameObject dialog)
        {
            _activeDialogs.Add(dialog);
            OnCountChanged?.Invoke(_activeDialogs.Count);
        }

        public void OnDialogHidden(GameObject dialog)
        {
            _activeDialogs.Remove(dialog);
            OnCountChanged?.Invoke(_activeDialogs.Count);
        }
    }
}
