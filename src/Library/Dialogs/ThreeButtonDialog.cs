/*
 * A Dialog with a title, a message and up to three buttons: positive, neutral and negative. Its
 * chainable setters return the same instance, so DialogsContainer can build one in a single
 * expression. Texts are set through LocalizedText keys, either with format arguments or as several
 * parts joined by a delimiter. A button click invokes that button's handler chain, if any, and
 * then hides the dialog, which destroys it. Disabling a button deactivates its GameObject and
 * leaves its handlers in place.
 */
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.Dialogs
{
    public class ThreeButtonDialog : Dialog
    {
        public delegate void NegativeHandler();

        public delegate void NeutralHandler();

        public delegate void PositiveHandler();

        [SerializeField]
        public Button _negativeButton;

        [SerializeField]
        public Button _neutralButton;

        [SerializeField]
        public Button _positiveButton;

        [SerializeField]
        private LocalizedText _txtMessage;

        [SerializeField]
        private LocalizedText _txtTitle;

        /// <summary>
        /// Multicast delegates built by the Add and Remove methods; each is null until a handler is
        /// added.
        /// </summary>
        private NegativeHandler OnNegative;
        private NeutralHandler OnNeutral;
        private PositiveHandler OnPositive;

        protected override void Start()
        {
            // base.Start runs first so the close button and hide-area wiring from Dialog also
            // apply.
            base.Start();
            _positiveButton.onClick.AddListener(OnPositiveClicked);
            _neutralButton.onClick.AddListener(OnNeutralClicked);
            _negativeButton.onClick.AddListener(OnNegativeClicked);
        }

        public ThreeButtonDialog SetTitle(string textKey)
        {
            // A call with only a key binds to this overload rather than the params one.
            _txtTitle.SetText(textKey);
            return this;
        }

        public ThreeButtonDialog SetTitle(string textKey, params object[] args)
        {
            _txtTitle.SetText(textKey, args);
            return this;
        }

        public ThreeButtonDialog SetMessage(string textKey)
        {
            _txtMessage.SetText(textKey);
            return this;
        }

        public ThreeButtonDialog SetMessage(string textKey, params object[] args)
        {
            _txtMessage.SetText(textKey, args);
            return this;
        }

        public ThreeButtonDialog SetMessage(string delimiter, string[] textKeys)
        {
            // Passes the keys and delimiter to SetMultiText, which composes the message from all
            // parts.
            _txtMessage.SetMultiText(delimiter, textKeys);
            return this;
        }

        public ThreeButtonDialog SetMessage(string delimiter, params System.Tuple<string, object[]>[] textData)
        {
            // Because of params, a single tuple can be passed directly, although
            // ShowOneButtonDialog wraps it in an array itself.
            _txtMessage.SetMultiText(delimiter, textData);
            return this;
        }

        public ThreeButtonDialog SetPositiveEnabled(bool buttonEnabled)
        {
            // Hiding the button's GameObject means its handler stays attached but can no longer be
            // clicked.
            _positiveButton.gameObject.SetActive(buttonEnabled);
            return this;
        }

        public ThreeButtonDialog AddPositiveHandler(PositiveHandler positiveHandler)
        {
            OnPositive += positiveHandler;
            return this;
        }

        public ThreeButtonDialog RemovePositiveHandler(PositiveHandler positiveHandler)
        {
            OnPositive -= positiveHandler;
            return this;
        }

        public ThreeButtonDialog SetNeutralEnabled(bool buttonEnabled)
        {
            _neutralButton.gameObject.SetActive(buttonEnabled);
            return this;
        }

        public ThreeButtonDialog AddNeutralHandler(NeutralHandler neutralHandler)
        {
            OnNeutral += neutralHandler;
            return this;
        }

        public ThreeButtonDialog RemoveNeutralHandler(NeutralHandler neutralHandler)
        {
            OnNeutral -= neutralHandler;
            return this;
        }

        public ThreeButtonDialog RemoveHideArea()
        {
            // Wraps DisableHideArea so it can be used in a ThreeButtonDialog chain, since
            // DisableHideArea returns Dialog.
            DisableHideArea();
            return this;
        }

        public ThreeButtonDialog SetNegativeEnabled(bool buttonEnabled)
        {
            _negativeButton.gameObject.SetActive(buttonEnabled);
            return this;
        }

        public ThreeButtonDialog AddNegativeHandler(NegativeHandler negativeHandler)
        {
            OnNegative += negativeHandler;
            return this;
        }

        public ThreeButtonDialog RemoveNegativeHandler(NegativeHandler negativeHandler)
        {
            OnNegative -= negativeHandler;
            return this;
        }

        /// <summary>
        /// The handlers run before Hide, while Visible is still true, so they can open a follow-up
        /// dialog; Hide then destroys this one. The method is virtual so subclasses can change the
        /// positive action.
        /// </summary>
        public virtual void OnPositiveClicked()
        {
            Debug.Log("[CommonDialogController] OnPositiveClicked");

            if (OnPositive != null) OnPositive();
            Hide();
        }

        public void OnNeutralClicked()
        {
            Debug.Log("[CommonDialogController] OnNeutralClicked");

            // Same order as the positive button: handlers first, then Hide.
            if (OnNeutral != null) OnNeutral();
            Hide();
        }

        public void OnNegativeClicked()
        {
            Debug.Log("[CommonDialogController] OnNegativeClicked");

            // Same order as the positive button: handlers first, then Hide.
            if (OnNegative != null) OnNegative();
            Hide();
        }
    }
}
