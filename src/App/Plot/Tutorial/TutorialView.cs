/*
 * Shows one tutorial step: a localised speech bubble placed beside an anchor, plus an optional
 * hand that either taps on a target or swipes between two points. Show sets the step type, text
 * and callback. One of the three Setup methods then picks the hand mode, and each first kills the
 * running swipe tween and hand tweens so modes never overlap. In tap mode the callback fires only
 * from the hand's own click detector; in the other modes it fires from a click on this object's
 * collider.
 */
using System;
using DG.Tweening;
using Mafia.Library.View;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Plot.Tutorial
{
    public class TutorialView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private LocalizedText _text;
        [SerializeField] private SpriteRenderer _background;
        [SerializeField] private GameObject _handParent;
        [SerializeField] private SpriteRenderer _handUp;
        [SerializeField] private SpriteRenderer _handDown;
        [SerializeField] private float _clickInterval = 0.5f;

        /// <summary>
        /// True only in tap mode. It routes clicks to the hand's detector instead of this object's
        /// collider and drives the up/down blinking in Update.
        /// </summary>
        private bool _clicking;
        private bool _clickedNow;
        private float _clickTimer;
        private TutorialType _type;
        private Action<TutorialType> _onActionClicked;
        private Sequence _swipeSequence;

        private void Awake()
        {
            // Hooked once for the view's lifetime. Outside tap mode a click on the hand does
            // nothing.
            _handParent.GetComponent<Physics2DClickDetector>().OnClick += () =>
            {
                if (_clicking)
                {
                    _onActionClicked?.Invoke(_type);
                }
            };
        }

        public void Show(TutorialType type, string textKey, Transform parentTransform, Action<TutorialType> onActionClicked)
        {
            _type = type;
            _text.SetText(textKey);
            _onActionClicked = onActionClicked;
            // One unit up and one unit toward negative z from the anchor.
            transform.position = parentTransform.position - Vector3.forward + Vector3.up;
            // An anchor left of x = 0 puts the text and bubble at positive local x and mirrors the
            // bubble sprite, so it opens toward screen centre; otherwise both go to negative x
            // with a positive scale. Abs makes this repeatable: local x -2 becomes 2 for an anchor
            // at x -3, and stays 2 on a second call.
            if (parentTransform.position.x < 0)
            {
                var textLocalPosition = _text.transform.localPosition;
                _text.transform.localPosition = new Vector3(Mathf.Abs(textLocalPosition.x), textLocalPosition.y, textLocalPosition.z);
                var backgroundLocalPosition = _background.transform.localPosition;
                _background.transform.localPosition = new Vector3(Mathf.Abs(backgroundLocalPosition.x), backgroundLocalPosition.y, backgroundLocalPosition.z);
                var backgroundLocalScale = _background.transform.localScale;
                _background.transform.localScale = new Vector3(-Mathf.Abs(backgroundLocalScale.x), backgroundLocalScale.y, backgroundLocalScale.z);
            }
            else
            {
                var textLocalPosition = _text.transform.localPosition;
                _text.transform.localPosition = new Vector3(-Mathf.Abs(textLocalPosition.x), textLocalPosition.y, textLocalPosition.z);
                var backgroundLocalPosition = _background.transform.localPosition;
                _background.transform.localPosition = new Vector3(-Mathf.Abs(backgroundLocalPosition.x), backgroundLocalPosition.y, backgroundLocalPosition.z);
                var backgroundLocalScale = _background.transform.localScale;
                _background.transform.localScale = new Vector3(Mathf.Abs(backgroundLocalScale.x), backgroundLocalScale.y, backgroundLocalScale.z);
            }
        }

        public void SetupWithoutHand()
        {
            _swipeSequence?.Kill();
            _handParent.transform.DOKill();
            _handParent.gameObject.SetActive(false);
            // With the collider on, a click anywhere on the view triggers the callback through
            // OnPointerClick.
            GetComponent<BoxCollider2D>().enabled = true;
            _clicking = false;
        }

        public void SetupClickHand(Transform clickTarget)
        {
            _swipeSequence?.Kill();
            _handParent.transform.DOKill();
            _handParent.gameObject.SetActive(true);
            _handParent.transform.position = clickTarget.position;
            // With the collider off, only the hand's detector can take the click, so the player
            // must tap the hand over the target. The hand starts in the up pose.
            GetComponent<BoxCollider2D>().enabled = false;
            _clicking = true;
            _clickedNow = false;
            _handUp.gameObject.SetActive(!_clickedNow);
            _handDown.gameObject.SetActive(_clickedNow);
        }

        public void SetupSwipeHand(Transform swipeStart, Transform swipeTarget)
        {
            _swipeSequence?.Kill();
            _handParent.transform.DOKill();
            _handParent.gameObject.SetActive(true);
            _handParent.transform.position = swipeStart.position;
            _handUp.gameObject.SetActive(false);
            _handDown.gameObject.SetActive(true);
            GetComponent<BoxCollider2D>().enabled = true;
            // Loops without end: 0.8 s pressed while moving to the target, lift, 1 s back to the
            // start, press again. The next Setup call kills it.
            _swipeSequence = DOTween.Sequence();
            _swipeSequence.Append(_handParent.transform.DOMove(swipeTarget.position, 0.8f));
            _swipeSequence.AppendCallback(() =>
            {
                _handUp.gameObject.SetActive(true);
                _handDown.gameObject.SetActive(false);
            });
            _swipeSequence.Append(_handParent.transform.DOMove(swipeStart.position, 1f));
            _swipeSequence.AppendCallback(() =>
            {
                _handUp.gameObject.SetActive(false);
                _handDown.gameObject.SetActive(true);
            });
            _swipeSequence.SetLoops(-1);
            _clicking = false;
        }

        private void Update()
        {
            if (_clicking)
            {
                _clickTimer += Time.deltaTime;
                // Flips the pose once per interval. The modulo keeps the extra time, so with
                // interval 0.5 a timer of 0.52 leaves 0.02 and the rhythm does not drift.
                if (_clickTimer > _clickInterval)
                {
                    _clickedNow = !_clickedNow;
                    _handUp.gameObject.SetActive(!_clickedNow);
                    _handDown.gameObject.SetActive(_clickedNow);
                    _clickTimer %= _clickInterval;
                }
            }
        }

        /// <summary>
        /// Ignored in tap mode, where the hand's detector handles the click instead.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (!_clicking)
            {
                _onActionClicked?.Invoke(_type);
            }
        }
    }
}
