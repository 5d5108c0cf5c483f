/*
 * Turns a horizontal drag into a left or right choice. Pressing arms a swipe, dragging moves the
 * button along local x and fades it, and crossing either threshold fires that side's handler once
 * and animates back. Releasing before a threshold only resets the button.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mafia.App.Gameplay.View.Workplaces
{
    public class SwipeOptionButton : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        [SerializeField] private float _leftPositionX;
        [SerializeField] private float _rightPositionX;
        [SerializeField] private float _sensitivity = 1;

        private Color _buttonColor;
        private SpriteRenderer _buttonSpriteRenderer;
        /// <summary>
        /// Captured in Start as the rest position that ResetButton tweens back to.
        /// </summary>
        private Vector3 startPos;
        private LeftOptionHandler _onLeftOptionChosen;
        private RightOptionHandler _onRightOptionChosen;
        private MiddleOptionHandler _onMiddleOptionChosen;
        /// <summary>
        /// Set on press and cleared on a threshold or release, so one press fires at most one
        /// handler.
        /// </summary>
        private bool isNewSwipe = false;

        public delegate void LeftOptionHandler();

        public delegate void MiddleOptionHandler();

        public delegate void RightOptionHandler();

        private void Start()
        {
            startPos = transform.localPosition;
            _buttonSpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            _buttonColor = _buttonSpriteRenderer.color;
        }

        public void Setup(LeftOptionHandler onLeftOptionChosen, RightOptionHandler onRightOptionChosen,
            MiddleOptionHandler onMiddleOptionChosen)
        {
            _onLeftOptionChosen = onLeftOptionChosen;
            _onRightOptionChosen = onRightOptionChosen;
            _onMiddleOptionChosen = onMiddleOptionChosen;
        }

        private void ResetButton()
        {
            transform.DOLocalMoveX(startPos.x, 0.5f);
            _buttonSpriteRenderer.DOFade(1, 0.5f);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!isNewSwipe) return;
            var ray = Camera.main.ScreenPointToRay(eventData.position);
            // X follows the pointer ray's world origin relative to the parent, scaled by
            // _sensitivity, while y and z stay fixed.
            transform.localPosition = new Vector3((ray.origin.x - transform.parent.position.x) * _sensitivity, startPos.y, startPos.z);
            // Both directions fade against _rightPositionX: with it at 2, x 1 gives alpha 0.7, and
            // from 2 onward Lerp clamps to 0.4.
            var alphaValue = Mathf.Lerp(1f, 0.4f, Math.Abs(transform.localPosition.x) / _rightPositionX);
            _buttonSpriteRenderer.color = new Color(_buttonColor.r, _buttonColor.g, _buttonColor.b, alphaValue);

            if (isNewSwipe)
            {
                if (transform.localPosition.x < _leftPositionX)
                {
                    // Cleared before the handler runs, so later drag events in the same press are
                    // ignored.
                    isNewSwipe = false;
                    ResetButton();
                    _onLeftOptionChosen();
                }
                else if (transform.localPosition.x > _rightPositionX)
                {
                    isNewSwipe = false;
                    ResetButton();
                    _onRightOptionChosen();
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (isNewSwipe)
            {
                isNewSwipe = false;
                ResetButton();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isNewSwipe = true;
        }
    }
}
