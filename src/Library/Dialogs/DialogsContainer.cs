/*
 * Builds and shows the common dialogs, a progress overlay and toasts. Awake finds the parent
 * RectTransform, by tag if the field is empty, and creates the DialogController that every dialog
 * is shown through, so these methods need Awake to have run. Each Show...Dialog overload
 * instantiates a fresh copy of the common prefab, configures its ThreeButtonDialog with chained
 * setters and shows it. The two-button forms hide the neutral button, and the one-button forms
 * hide the positive and negative buttons. At most one progress overlay and one toast exist at a
 * time.
 */
using UnityEngine;

namespace Mafia.Library.Dialogs
{
    public class DialogsContainer : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform _parentRectTransform;

        [SerializeField]
        private GameObject _commonDialogPrefab;

        /// <summary>
        /// Every dialog shown here goes through this controller, so its list is what
        /// HasActiveDialog and OnBackKey see.
        /// </summary>
        protected DialogController _dialogController;

        [SerializeField]
        private GameObject _progressLayoutPrefab;

        /// <summary>
        /// Non-null only while the overlay exists, which lets ShowProgress and HideProgress keep a
        /// single instance.
        /// </summary>
        private GameObject _progressLayout;
        /// <summary>
        /// After the toast destroys itself, Unity's overloaded null check treats this field as
        /// null, so the next ShowToast skips the Hide call.
        /// </summary>
        private GameObject _currentToast;

        [SerializeField]
        private GameObject _toastPrefab;

        private void Awake()
        {
            // If the field is left empty, the scene must contain an object tagged UiParentRect.
            if (_parentRectTransform == null)
                _parentRectTransform = GameObject.FindWithTag("UiParentRect").GetComponent<RectTransform>();

            _dialogController = new DialogController(_parentRectTransform);
        }

        private void Start()
        {
        }

        public bool HasActiveDialog()
        {
            return _dialogController.HasActiveDialog();
        }

        /// <summary>
        /// Returns true when the back key closed a dialog, so the caller can skip its own back
        /// handling; false means no dialog was open.
        /// </summary>
        public bool OnBackKey()
        {
            if (_dialogController.HasActiveDialog())
            {
                _dialogController.CloseTopDialog();
                return true;
            }

            return false;
        }

        public void ShowDialog(GameObject dialog)
        {
            _dialogController.ShowDialog(dialog);
        }

        public void AddCountChangeListener(DialogController.CountChangeHandler countChangeHandler)
        {
            _dialogController.OnCountChanged += countChangeHandler;
        }

        public void RemoveCountChangeListener(DialogController.CountChangeHandler countChangeHandler)
        {
            _dialogController.OnCountChanged -= countChangeHandler;
        }

        /// <summary>
        /// The neutral button is hidden, and negativeHandler may be null, since adding null to a
        /// delegate leaves it unchanged. The component is returned so the caller can keep
        /// configuring the dialog after it is shown.
        /// </summary>
        public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string messageKey,
            ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        /// <summary>
        /// This variant also turns off the background area through RemoveHideArea, so only the
        /// buttons close the dialog.
        /// </summary>
        public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string messageKey, bool withHideArea,
            ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .RemoveHideArea()
                .SetMessage(messageKey)
                .SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        /// <summary>
        /// The title and message are formatted with their own argument arrays.
        /// </summary>
        public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, object[] titleArgs, string messageKey,
            object[] messageArgs, ThreeButtonDialog.PositiveHandler positiveHandler,
            ThreeButtonDialog.NegativeHandler negativeHandler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey, titleArgs)
                .SetMessage(messageKey, messageArgs)
                .SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        /// <summary>
        /// The message is built from several keys joined by the delimiter. hiddenHandler is added
        /// before ShowDialog attaches the controller's handler, so it runs before the dialog is
        /// removed from the controller's list.
        /// </summary>
        public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string delimiter, string[] messageKeys,
            ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null,
            Dialog.DialogHiddenHandler hiddenHandler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(delimiter, messageKeys)
                .SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler)
                .AddHiddenHandler(hiddenHandler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        /// <summary>
        /// Same as the key-array form, except that each message part carries its own format
        /// arguments.
        /// </summary>
        public ThreeButtonDialog ShowTwoButtonsDialog(string titleKey, string delimiter,
            System.Tuple<string, object[]>[] messageData,
            ThreeButtonDialog.PositiveHandler positiveHandler, ThreeButtonDialog.NegativeHandler negativeHandler = null,
            Dialog.DialogHiddenHandler hiddenHandler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(delimiter, messageData)
                .SetNeutralEnabled(false)
                .AddPositiveHandler(positiveHandler)
                .AddNegativeHandler(negativeHandler)
                .AddHiddenHandler(hiddenHandler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        /// <summary>
        /// Only the neutral button stays visible, and a null handler is allowed.
        /// </summary>
        public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string messageKey,
            ThreeButtonDialog.NeutralHandler handler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(messageKey)
                .SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowOneButtonDialog(string titleKey, object[] titleArgs, string messageKey,
            object[] messageArgs, ThreeButtonDialog.NeutralHandler handler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey, titleArgs)
                .SetMessage(messageKey, messageArgs)
                .SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string delimiter, string[] messageKeys,
            ThreeButtonDialog.NeutralHandler handler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(delimiter, messageKeys)
                .SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public ThreeButtonDialog ShowOneButtonDialog(string titleKey, string delimiter,
            System.Tuple<string, object[]> messageData, ThreeButtonDialog.NeutralHandler handler = null)
        {
            var dialogObject = Instantiate(_commonDialogPrefab);
            // The single tuple is wrapped in a one-element array to reuse the multi-part
            // SetMessage, so the delimiter has nothing to join.
            dialogObject.GetComponent<ThreeButtonDialog>()
                .SetTitle(titleKey)
                .SetMessage(delimiter, new[] {messageData})
                .SetPositiveEnabled(false).SetNegativeEnabled(false)
                .AddNeutralHandler(handler);
            ShowDialog(dialogObject);
            return dialogObject.GetComponent<ThreeButtonDialog>();
        }

        public void ShowProgress()
        {
            // Parented to the first Canvas found in the scene, not to _parentRectTransform. The
            // overlay is not tracked by DialogController, so it does not count as an active dialog
            // and the back key does not close it. Calls made while it exists do nothing.
            if (_progressLayout == null)
                _progressLayout = Instantiate(_progressLayoutPrefab,
                    FindObjectOfType<Canvas>().GetComponent<RectTransform>());
        }

        public void HideProgress()
        {
            if (_progressLayout != null)
            {
                // Deactivating hides the overlay at once, since Destroy takes effect later in the
                // frame. Clearing the field lets the next ShowProgress create a new one.
                _progressLayout.SetActive(false);
                Destroy(_progressLayout);
                _progressLayout = null;
            }
        }

        public void ShowToast(string textKey)
        {
            // Any earlier toast is hidden first so only the newest shows; each toast otherwise
            // removes itself after its delay.
            if (_currentToast != null) _currentToast.GetComponent<Toast>().Hide();

            _currentToast = Instantiate(_toastPrefab);
            _currentToast.GetComponent<Toast>().Show(_parentRectTransform, textKey);
            _currentToast.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }

        public void ShowToast(string textKey, params object[] objects)
        {
            // Same as the overload above, with format arguments passed through to the toast's
            // text.
            if (_currentToast != null) _currentToast.GetComponent<Toast>().Hide();

            _currentToast = Instantiate(_toastPrefab);
            _currentToast.GetComponent<Toast>().Show(_parentRectTransform, textKey, objects);
            _currentToast.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
