/*
 * Lets a count be typed on an on-screen keyboard: digit presses append to the count and delete
 * drops its last digit, both through the inherited SetCount. While the keyboard is visible a caret
 * blinks, and after each view update it moves to the end of the count text. Awake records where
 * the caret starts and hides it, and Start wires the button and registers this view as the
 * keyboard's callback.
 */
using System.Collections;
using Mafia.Library.Dialogs;
using Mafia.Library.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Mafia.Library.View
{
    public class KeyboardChooseCountView : ChooseCountView, Keyboard.ICallback
    {
        private Vector2 _caretInitPosition;

        [SerializeField]
        private GameObject _caretObject;

        private Coroutine _caretUpdateCoroutine;

        [SerializeField]
        private Keyboard _keyboard;

        [SerializeField]
        private Button _keyboardButton;

        public Keyboard Keyboard
        {
            set
            {
                this._keyboard = value;
                if (this._keyboard != null)
                {
                    this._keyboard.Callback = this;
                }

                OnVisibilityChanged(this._keyboard != null && this._keyboard.Visible);
            }

            get { return this._keyboard; }
        }

        public void OnNumberInput(int number)
        {
            // Appends the digit in decimal: a count of 12 and input 3 gives 12 * 10 + 3 = 123.
            SetCount(Count * 10 + number);
        }

        public void OnDeleteNumber()
        {
            // Integer division drops the last digit: 123 becomes 12, and 0 stays 0.
            SetCount(Count / 10);
        }

        public void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                // A caret already blinking keeps its one coroutine.
                if (_caretUpdateCoroutine == null)
                    _caretUpdateCoroutine = StartCoroutine(BlinkCaret());
            }
            else
            {
                if (_caretUpdateCoroutine != null)
                {
                    StopCoroutine(_caretUpdateCoroutine);
                    // Clearing the field lets the next visible call start a fresh blink.
                    _caretUpdateCoroutine = null;
                }

                // Hidden here so the caret is not left showing mid-blink.
                _caretObject.SetActive(false);
            }
        }

        private void Awake()
        {
            // Taken before anything moves the caret; UpdateCaretPosition reuses its y.
            _caretInitPosition = _caretObject.transform.localPosition;
            OnVisibilityChanged(false);
        }

        protected override void Start()
        {
            base.Start();

            if (this._keyboardButton != null)
                this._keyboardButton.onClick.AddListener(() =>
                {
                    // The keyboard is read when the button is clicked, so one assigned later
                    // through the property is the one shown.
                    this._keyboard.Show();
                    return;
                });

            if (this._keyboard != null)
            {
                this._keyboard.Callback = this;
                this._keyboard.HideImmediately();
            }
        }

        protected override void UpdateView()
        {
            base.UpdateView();
            // Each update starts its own coroutine.
            StartCoroutine(UpdateCaretPosition());
        }

        private IEnumerator UpdateCaretPosition()
        {
            // Waits until the frame's end so the text is measured with the new count.
            yield return new WaitForEndOfFrame();

            var tempCount = this.CountText;

            var width = ViewUtils.GetOneLineTextWidth(tempCount.GetComponent<Text>());
            var maxWidth = this.CountText.GetComponent<RectTransform>().sizeDelta.x;

            // x is half the text width, capped at the rect width, times the text's x scale: width
            // 80, rect 60 and scale 1 give 30.
            var newPosition = new Vector3(Mathf.Min(width, maxWidth) / 2 * this.CountText.transform.localScale.x,
                this._caretInitPosition.y);
            this._caretObject.transform.localPosition = newPosition;
        }

        private IEnumerator BlinkCaret()
        {
            while (true)
            {
                // On for 0.3 s and off for 0.2 s, looping until OnVisibilityChanged stops it.
                _caretObject.SetActive(true);
                yield return new WaitForSeconds(0.3f);
                _caretObject.SetActive(false);
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
