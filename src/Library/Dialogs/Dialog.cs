/*
 * Base popup that attaches itself under a given parent when shown and destroys its own GameObject
 * when hidden. Show and Hide check Visible, so repeated calls do nothing, and each real change
 * raises the shown or hidden handlers registered through the chainable Add and Remove methods.
 * Once Start has run, the close button, an optional background area and a Button on the dialog
 * itself all call Hide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.Dialogs
{
    public class Dialog : MonoBehaviour
    {
        public delegate void DialogHiddenHandler(GameObject dialog);

        public delegate void DialogShownHandler(GameObject dialog);

        [SerializeField]
        protected Button _closeButton;

        [SerializeField]
        private Button _hideDialogButtonArea;

        /// <summary>
        /// Changed only by Show and Hide; NotifyListeners reads it to decide which event to raise.
        /// </summary>
        public bool Visible { get; private set; }

        private event DialogShownHandler OnDialogShown;
        private event DialogHiddenHandler OnDialogHidden;

        protected virtual void Start()
        {
            if (_closeButton != null) _closeButton.onClick.AddListener(Hide);
            if (_hideDialogButtonArea != null) _hideDialogButtonArea.onClick.AddListener(Hide);
            if (GetComponent<Button>() != null) GetComponent<Button>().onClick.AddListener(Hide);
        }

        public virtual void Show(RectTransform parentTransform)
        {
            if (Visible) return;
            gameObject.SetActive(true);
            GetComponent<RectTransform>().SetParent(parentTransform);
            // Visible must be set before NotifyListeners, or the hidden event would fire instead
            // of the shown one.
            Visible = true;
            NotifyListeners();
        }


        public void SetOnTopCanvas()
        {
            // Moves the dialog under the nearest Canvas above it and makes it the last sibling, so
            // it draws over that canvas's other children.
            transform.parent = GetComponentInParent<Canvas>().transform;
            transform.SetAsLastSibling();
        }

        public virtual void Hide()
        {
            if (!Visible) return;
            gameObject.SetActive(false);
            // Visible is cleared before notifying so that the hidden handlers fire. The dialog is
            // then destroyed rather than kept, so showing it again needs a new instance.
            Visible = false;
            NotifyListeners();
            Destroy(gameObject);
            Resources.UnloadUnusedAssets();
            Invoke("UnloadUnusedAssets", 1.0f);
        }


        protected void NotifyListeners()
        {
            if (Visible)
            {
                if (OnDialogShown != null) OnDialogShown(gameObject);
            }
            else if (OnDialogHidden != null) OnDialogHidden(gameObject);
        }


        public Dialog AddShownHandler(DialogShownHandler dialogShownHandler)
        {
            OnDialogShown += dialogShownHandler;
            return this;
        }

        public Dialog RemoveShownHandler(DialogShownHandler dialogShownHandler)
        {
            OnDialogShown -= dialogShownHandler;
            return this;
        }

        public virtual Dialog AddHiddenHandler(DialogHiddenHandler dialogHiddenHandler)
        {
            OnDialogHidden += dialogHiddenHandler;
            return this;
        }

        public virtual Dialog RemoveHiddenHandler(DialogHiddenHandler dialogHiddenHandler)
        {
            OnDialogHidden -= dialogHiddenHandler;
            return this;
        }

        public Dialog DisableHideArea()
        {
            // Turns off the background Button component, so taps outside the dialog no longer
            // close it.
            _hideDialogButtonArea.enabled = false;
            return this;
        }
    }
}
